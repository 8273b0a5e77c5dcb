using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a clean engine with the SoundManager that MainMenu keeps, then builds the
// objects a scene holds, as the scene would set them.
public abstract class SceneTest
{
    protected readonly SoundManager sound;
    protected UIManager ui;

    protected SceneTest()
    {
        Host.Reset();
        sound = Make<SoundManager>("SoundManager");
        sound.gameObject.AddComponent<AudioSource>();
        sound.backgroundMusicPlayer = sound.gameObject.AddComponent<AudioSource>();
        foreach (FieldInfo clip in typeof(SoundManager).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
            clip.SetValue(sound, new AudioClip { name = clip.Name });
        Host.StartNew();
    }

    protected List<string> Sounds => sound.GetComponent<AudioSource>().played;
    protected static List<string> Android => AndroidJavaObject.calls;
    protected static string Scene => SceneManager.GetActiveScene().name;
    protected static int Coins => PlayerPrefs.GetInt("CoinCount");

    protected static GameObject Go(string name, GameObject parent = null, string tag = "Untagged")
    {
        GameObject go = new GameObject(name) { tag = tag };
        go.transform.parent = parent?.transform;
        return go;
    }

    protected static T Make<T>(string name, GameObject parent = null, string tag = "Untagged") where T : Component, new() =>
        Go(name, parent, tag).AddComponent<T>();

    protected static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    protected static string TextOf(GameObject go) => go.GetComponentInChildren<Text>().text;

    // Awake and Start to what was built, then the first frame.
    protected static void FirstFrame()
    {
        Host.StartNew();
        Host.Update();
    }

    // The menus' UIManager: coin text, the ad image, the reward overlay with its play button, the
    // IAP panel, and the Ads it plays videos with.
    protected UIManager MakeUIManager()
    {
        Make<Ads>("Ads").gameId = "test";
        ui = Make<UIManager>("UIManager", tag: "UIManager");
        ui.coins = Make<Text>("Coins");
        ui.adImage = Make<Image>("AdImage");
        ui.adImage.gameObject.AddComponent<Animator>();
        ui.rewardAdOverlay = Go("RewardOverlay");
        ui.rewardAdOverlay.SetActive(false);
        ui.buttonPlayVideo = Make<Button>("PlayVideo", ui.rewardAdOverlay);
        ui.IAPPanel = Go("IAPPanel");
        ui.IAPPanel.SetActive(false);
        return ui;
    }

    // A page of the car or theme screen: the selection manager, and its lock with the lock manager.
    protected static TLock Page<TSelect, TLock>(string name, HorizontalScrollSnap pages)
        where TSelect : MonoBehaviour, new() where TLock : MonoBehaviour, new()
    {
        TSelect page = Make<TSelect>(name, pages.gameObject);
        TLock lockManager = Make<TLock>("Lock", page.gameObject);
        Set(page, "lockGO", lockManager.gameObject);
        Set(page, "selectButton", Make<Button>("Select", page.gameObject).gameObject);
        Set(lockManager, "parent", page);
        foreach (string part in new[] { "unlockPrice", "unlockNoMoney", "unlockButton" })
        {
            GameObject go = Go(part, lockManager.gameObject);
            Make<Text>("Text", go);
            Set(lockManager, part, go);
            if (part == "unlockButton") go.AddComponent<Button>();
        }
        return lockManager;
    }
}
