// Plays the engine's part, and no more, for one player's way through the game: builds each scene's
// objects with the fields the scene sets, sends them Awake, Start and Update, plays the player's
// clicks, presses and contacts, and prints what the player would see after each step.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// The static fields are rebound by Build whenever a scene of their kind is built, so Main's later
/// clicks and contacts reach the objects of the scene built last.
/// </summary>
static class Program
{
    // What the animation clip of each spin trigger stops on: Spin1 to Spin8.
    static readonly int[] prizes = { 6, 9, 12, 15, 20, 25, 30, 35 };

    static UIManager ui;
    static Purchaser purchaser;
    static HorizontalScrollSnap pages;
    static SpinTheWheel wheel;
    static EventTrigger gas;
    static GameObject car, coin, finish;
    /// <summary>
    /// These count the sounds and Android calls already printed, so each Show lists only those that
    /// came since the previous one.
    /// </summary>
    static int soundsShown, androidShown;
    /// <summary>
    /// Panel adds every panel it makes here, from every scene, and this list is never cleared; Show
    /// prints only the ones that are active in the hierarchy.
    /// </summary>
    static List<GameObject> panels = new List<GameObject>();
    /// <summary>
    /// Holds the select buttons of the car or theme screen built last, in page order. Pages clears
    /// it on each build.
    /// </summary>
    static List<GameObject> selectButtons = new List<GameObject>();

    static void Main()
    {
        // A fixed seed, so that every first run spins the same prizes.
        UnityEngine.Random.InitState(5);
        // The stub store copies these prices into its products when UnityPurchasing.Initialize
        // runs. A product id with no entry gets an empty price and is not available to purchase.
        Store.prices[Purchaser.kUnlockAll] = "¥25.00";
        Store.prices[Purchaser.kUnlockThemes] = "¥18.00";
        Store.prices[Purchaser.kUnlockCars] = "¥12.00";
        // From here on, every LoadScene destroys the old scene's root objects that
        // DontDestroyOnLoad did not keep, then calls Build with the new scene's name.
        SceneManager.sceneLoaded += (scene, mode) => Build(scene.name);
        // The first scene is built by hand, because no LoadScene call raises sceneLoaded for it.
        Build("MainMenu");
        Show("The game starts");

        ui.LoadDailySpin();
        Show("The daily wheel");
        // Each pass is one spin. The loop stops once the spin button is no longer interactable, or
        // once the wait-tomorrow panel shows.
        while (wheel.GetComponentInChildren<Button>().interactable)
        {
            wheel.GetComponentInChildren<Button>().Click();
            // The stub Animator keeps every trigger set on it, so the last one is the trigger this
            // spin fired.
            string trigger = wheel.GetComponent<Animator>().played.Last();
            // This plays the part of the clip's end: the trigger's last digit picks the prize.
            // Spin3 gives '3' - '1' = 2, so prizes[2], which is 12 coins.
            wheel.StartCoroutine(wheel.GiveCoin(prizes[trigger[^1] - '1']));
            Show("A video watched, the wheel spun (" + trigger + ")");
            if (wheel.waitTomorrowObject.activeSelf) break;
            // The button and animator used in each pass are read from wheel, which Build rebinds
            // every time the DailySpin scene is built.
            ui.BackButtonDailySpinClicked();
            ui.LoadDailySpin();
        }
        ui.BackButtonDailySpinClicked();

        ui.ShowRewardVideoAdDialog();
        ui.buttonPlayVideo.Click();
        Show("A rewarded video watched");

        ui.LoadCarSelect();
        Show("The car screen");
        // Clicks the first car found whose unlockButton is shown. If none is shown, the step is
        // skipped.
        CarLockManager affordable = UnityEngine.Object.FindObjectsOfType<CarLockManager>().FirstOrDefault(l => l.unlockButton.activeSelf);
        if (affordable != null)
        {
            affordable.unlockButton.GetComponent<Button>().Click();
            Show(affordable.parent.name + " unlocked with coins");
        }
        CarLockManager dear = UnityEngine.Object.FindObjectsOfType<CarLockManager>().FirstOrDefault(l => l.unlockNoMoney.activeSelf);
        if (dear != null)
        {
            dear.unlockNoMoney.GetComponent<Button>().Click();
            Show(dear.parent.name + " is too dear");
        }
        // Pages clears selectButtons whenever a select screen is built, so the second call picks
        // from whatever screen the first click led to.
        Select();
        Show("A car selected");
        Select();
        Show("A theme selected");

        ui.LoadLevel("1");
        Show("The first level");
        // OnPointerDown fires the trigger's PointerDown entry, PressGas. The Update after it lets
        // CarController turn that into a motor speed of -maxSpeed, which is -20 with the default.
        gas.OnPointerDown();
        Host.Update();
        Show("Gas held: the wheels' motors at " + car.GetComponent<WheelJoint2D>().motor.motorSpeed);
        // SendMessage stands in for a physics contact: the CoinManager on the car counts the coin
        // and hides it.
        car.SendMessage("OnTriggerEnter2D", coin.GetComponent<Collider2D>());
        Show("The car drove over a coin");
        // The finish line is handed the CarCollider child's collider, because the car's root has
        // no Collider2D.
        finish.SendMessage("OnTriggerEnter2D", car.GetComponentInChildren<Collider2D>());
        Show("The car crossed the finish line; levels open in " + PlayerPrefs.GetString("SelectedTheme") + ": " + PlayerPrefs.GetInt("LevelsUnlocked" + PlayerPrefs.GetString("SelectedTheme")));

        ui.LoadMainMenu();
        ui.ShowIAPPanel();
        Show("The shop");
        // Nothing in Program calls Store.PayNextPurchase, so any purchase the stub store starts
        // here fails as PaymentDeclined.
        purchaser.UnlockAll();
        Show("Unlock all asked for: cars bought " + PlayerPrefs.HasKey("CarsPurchased") + ", themes bought " + PlayerPrefs.HasKey("ThemesPurchased"));

        // The key counts as down for one frame only: Host.Update clears it after sending Update.
        Host.Press(KeyCode.Escape);
        Host.Update();
        Console.WriteLine("== Back pressed on the main menu: the game quit (" + Application.quit + "), its progress saved");
    }

    // On the car or theme screen: a swipe to the last page that is open, and a click on its select
    // button.
    static void Select()
    {
        // The last active select button marks the last open page. Its list index is also its page
        // index, because both follow the order of the names given to Pages.
        GameObject select = selectButtons.Last(button => button.activeSelf);
        pages.GoToScreen(selectButtons.IndexOf(select));
        select.GetComponent<Button>().Click();
    }

    // Builds the objects of the scene that has just loaded, then sends them Awake, Start and a
    // first Update.
    static void Build(string scene)
    {
        if (scene == "MainMenu")
        {
            // The sound manager and Ads are made only with the main menu. Ads.Awake keeps the
            // first Ads instance across loads.
            GameObject soundManager = new GameObject("SoundManager");
            // This first AudioSource is the one Show reads for sound effects, through
            // GetComponent; the second one becomes the music player.
            soundManager.AddComponent<AudioSource>();
            SoundManager sound = soundManager.AddComponent<SoundManager>();
            sound.backgroundMusicPlayer = soundManager.AddComponent<AudioSource>();
            sound.backgroundMusicPlayer.clip = new AudioClip { name = "music" };
            // Every public AudioClip field gets a clip named after the field, so the printout can
            // tell the played sounds apart.
            foreach (FieldInfo clip in typeof(SoundManager).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
                clip.SetValue(sound, new AudioClip { name = clip.Name });
            new GameObject("Ads").AddComponent<Ads>().gameId = "example";
        }
        ui = Make<UIManager>("UIManager");
        ui.gameObject.tag = "UIManager";
        // Level scenes get no coin text. LevelSelect contains "Level" but still gets one.
        if (!scene.Contains("Level") || scene == "LevelSelect")
        {
            ui.coins = Make<Text>("Coins");
        }
        // This branch runs for the main menu and every scene ending in "Select": CarSelect,
        // ThemeSelect and LevelSelect.
        if (scene == "MainMenu" || scene.EndsWith("Select"))
        {
            ui.adImage = Make<Image>("AdImage");
            ui.adImage.gameObject.AddComponent<Animator>();
            ui.rewardAdOverlay = Panel("RewardVideoDialog");
            ui.buttonPlayVideo = Make<Button>("PlayVideo", ui.rewardAdOverlay);
            ui.IAPPanel = Panel("IAPPanel");
        }
        if (scene == "MainMenu")
        {
            Make<Camera>("Camera").gameObject.tag = "MainCamera";
            DailySpinButtonMove dailySpin = Make<DailySpinButtonMove>("DailySpinButton");
            dailySpin.gameObject.AddComponent<Image>();
            dailySpin.grayedOut = new Sprite { name = "DailySpinGrey" };
            purchaser = Make<Purchaser>("Purchaser");
            purchaser.prices = new[] { "UnlockAllPrice", "UnlockThemesPrice", "UnlockCarsPrice" }.Select(n => Make<Text>(n, ui.IAPPanel)).ToArray();
            PurchaserManager manager = Make<PurchaserManager>("PurchaseButtons", ui.IAPPanel);
            manager.purchaseCarsButton = Make<Button>("BuyCars", manager.gameObject).gameObject;
            manager.purchaseCarsText = Make<Image>("BuyCarsText", manager.gameObject);
            manager.purchaseThemesButton = Make<Button>("BuyThemes", manager.gameObject).gameObject;
            manager.purchaseThemesText = Make<Image>("BuyThemesText", manager.gameObject);
        }
        else if (scene == "CarSelect")
        {
            Pages<CarSelectionManager, CarLockManager>("Car_01", "Car_02", "Car_03", "Car_04");
        }
        else if (scene == "ThemeSelect")
        {
            Pages<ThemeSelectionManager, ThemeLockManager>("Thm_01", "Thm_02", "Thm_03");
        }
        else if (scene == "LevelSelect")
        {
            Make<Image>("Background").gameObject.AddComponent<ThemeBackground>();
        }
        else if (scene == "DailySpin")
        {
            BuildWheel();
        }
        else if (scene.Contains("Level"))
        {
            BuildLevel();
        }
        // StartNew sends Awake and Start only to objects that are active now, and forgets the
        // rest, so scripts on hidden panels get neither.
        Host.StartNew();
        Host.Update();
    }

    /// <summary>
    /// Builds one page per name under the scroll snap. The page and lock fields are set by name
    /// through Set, because the generic types give no direct access to them.
    /// </summary>
    static void Pages<TSelect, TLock>(params string[] names) where TSelect : MonoBehaviour, new() where TLock : MonoBehaviour, new()
    {
        pages = Make<HorizontalScrollSnap>("Pages");
        selectButtons.Clear();
        foreach (string name in names)
        {
            TSelect page = Make<TSelect>(name, pages.gameObject);
            TLock lockManager = Make<TLock>(name + "/Lock", page.gameObject);
            Set(page, "lockGO", lockManager.gameObject);
            // The select button and the lock's three parts start active, unlike the other panels.
            GameObject select = Panel(name + "/Select", true, page.gameObject);
            select.AddComponent<Button>();
            selectButtons.Add(select);
            Set(page, "selectButton", select);
            Set(lockManager, "parent", page);
            foreach (string part in new[] { "unlockPrice", "unlockNoMoney", "unlockButton" })
            {
                GameObject go = Panel(name + "/" + part, true, lockManager.gameObject);
                go.AddComponent<Text>();
                if (part == "unlockButton") go.AddComponent<Button>();
                Set(lockManager, part, go);
            }
        }
    }

    static void BuildWheel()
    {
        wheel = Make<SpinTheWheel>("Wheel", Make<Canvas>("Canvas").gameObject);
        wheel.gameObject.tag = "SpinWheel";
        wheel.gameObject.AddComponent<Animator>();
        // Spin is the wheel's only Button child, which the daily loop finds through
        // GetComponentInChildren. Back sits at the root.
        Make<Button>("Spin", wheel.gameObject);
        wheel.overlay = Panel("WheelOverlay");
        wheel.backButton = Make<Button>("Back").gameObject;
        wheel.waitTomorrowObject = Panel("WaitTomorrow");
        // The rewarded spin button doubles as ui.buttonPlayVideo, and it sits under the
        // wait-tomorrow panel, so it is active only while that panel is.
        ui.buttonPlayVideo = Make<Button>("RewardedSpin", wheel.waitTomorrowObject);
        wheel.rewardedSpinObject = ui.buttonPlayVideo.gameObject;
        wheel.hearts = Enumerable.Range(1, 8).Select(i => new GameObject("Heart" + i)).ToArray();
        wheel.coins = Enumerable.Range(1, 11).Select(i => Panel("FlyingCoin" + i)).ToArray();
        wheel.heartToAnimate = new GameObject("HeartToAnimate");
        wheel.coinCollector = new GameObject("CoinCollector").transform;
    }

    static void BuildLevel()
    {
        // The Canvas holds CarInput, which CarController looks up with FindObjectOfType in its
        // Start.
        CarInput input = Make<CarInput>("Canvas");
        input.gameObject.AddComponent<Canvas>();
        gas = GameplayButton("Gas", input, input.PressGas, input.ReleaseGas);
        GameplayButton("Brake", input, input.PressBrake, input.ReleaseBrake);
        Make<Text>("LevelText").gameObject.tag = "LevelText";

        PauseButton pause = Make<PauseButton>("PauseButton");
        pause.gameObject.AddComponent<Button>();
        pause.panelOverlay = Panel("PanelOverlay");
        pause.panelCompleted = Panel("PanelCompleted");
        pause.panelCompleted.AddComponent<Animator>();
        Make<Text>("CoinsCollected", pause.panelCompleted);

        CarController controller = Make<CarController>("Car");
        car = controller.gameObject;
        car.tag = "PlayerBody";
        car.AddComponent<Rigidbody2D>();
        car.AddComponent<AudioSource>();
        car.AddComponent<CoinManager>();
        controller.carSprites = new[] { "Drive", "Jump", "Cheer" }.Select(n => new Sprite { name = n }).ToArray();
        Make<SpriteRenderer>("CarSprite", car);
        Make<Collider2D>("CarCollider", car).gameObject.tag = "Player";
        // This puts two WheelJoint2D components on the car root, one per wheel body, and
        // CarController drives both in each Update.
        for (int i = 0; i < 2; i++)
        {
            Make<Rigidbody2D>("Wheel").gameObject.tag = "Wheel";
            car.AddComponent<WheelJoint2D>();
        }
        coin = Make<Collider2D>("Coin").gameObject;
        coin.tag = "Coin";
        EndLevel endLevel = Make<EndLevel>("FinishLine");
        finish = endLevel.gameObject;
        endLevel.fireworks = Make<ParticleSystem>("Fireworks");
        endLevel.fireworks.gameObject.SetActive(false);
        endLevel.flagAnimation = Make<Animator>("Flag");
    }

    // A gameplay button on the Canvas, whose EventTrigger holds and lets go of the pedal.
    static EventTrigger GameplayButton(string name, CarInput input, UnityAction press, UnityAction release)
    {
        EventTrigger trigger = Make<EventTrigger>(name, input.gameObject);
        trigger.gameObject.tag = "ButtonGameplay";
        trigger.gameObject.AddComponent<Button>();
        // Entry 0 is PointerDown and entry 1 is PointerUp; the listeners below depend on this
        // order.
        trigger.triggers.Add(new EventTrigger.Entry { eventID = EventTriggerType.PointerDown });
        trigger.triggers.Add(new EventTrigger.Entry { eventID = EventTriggerType.PointerUp });
        trigger.triggers[0].callback.AddListener(press);
        trigger.triggers[1].callback.AddListener(release);
        return trigger;
    }

    static T Make<T>(string name, GameObject parent = null) where T : Component, new()
    {
        GameObject go = new GameObject(name);
        // With no parent, the object is a root, and a scene load destroys it with its children
        // unless it is kept.
        go.transform.parent = parent?.transform;
        return go.AddComponent<T>();
    }

    // A panel or button whose showing the printout tells; panels start hidden.
    static GameObject Panel(string name, bool active = false, GameObject parent = null)
    {
        GameObject panel = new GameObject(name);
        panel.transform.parent = parent?.transform;
        panel.SetActive(active);
        panels.Add(panel);
        return panel;
    }

    /// <summary>
    /// Type.GetField with no binding flags finds only public fields. A wrong or non-public name
    /// gives null, and SetValue on it then throws NullReferenceException.
    /// </summary>
    static void Set(object target, string field, object value) => target.GetType().GetField(field).SetValue(target, value);

    // What the player sees and hears now, and what the game told its Android side and analytics.
    static void Show(string step)
    {
        List<string> sounds = SoundManager.instance.GetComponent<AudioSource>().played;
        Console.WriteLine("== " + step);
        Console.WriteLine("   scene " + SceneManager.GetActiveScene().name + ", coins " + PlayerPrefs.GetInt("CoinCount"));
        // Texts with an empty string are left out.
        Console.WriteLine("   texts: " + string.Join(" | ", UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.text != "").Select(t => t.name + " " + t.text)));
        Console.WriteLine("   shown: " + string.Join(", ", panels.Where(p => p != null && p.activeInHierarchy).Select(p => p.name)));
        // Skip drops what earlier Shows already printed. The counters are moved up only after
        // printing.
        Console.WriteLine("   sounds: " + string.Join(", ", sounds.Skip(soundsShown)) + "; music " + (SoundManager.instance.backgroundMusicPlayer.isPlaying ? "on" : "off"));
        Console.WriteLine("   android: " + string.Join(", ", AndroidJavaObject.calls.Skip(androidShown)));
        soundsShown = sounds.Count;
        androidShown = AndroidJavaObject.calls.Count;
    }
}
