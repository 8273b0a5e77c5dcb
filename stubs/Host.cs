// Stand-in for Unity's scene loading (UnityEngine.SceneManagement) and for what the engine's player
// loop does: Host is the host's side, with which the tests and the example send the scripts their
// Awake, Start and Update, press keys, and start from a clean engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Firebase.Analytics;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    // The scenes are those of the build settings, in their order.
    public static class SceneManager
    {
        internal static int active;

        // The host builds the loaded scene's objects here.
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        static readonly string[] Scenes = Application.buildSettings.Skip(1).ToArray();

        public static Scene GetActiveScene() => new Scene { name = Scenes[active], buildIndex = active };

        public static void LoadScene(string sceneName) => LoadScene(Array.IndexOf(Scenes, sceneName));

        // Drops every object that DontDestroyOnLoad did not keep.
        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= Scenes.Length)
            {
                Debug.LogError("Scene " + sceneBuildIndex + " couldn't be loaded: it is not in the build settings");
                return;
            }
            foreach (GameObject go in GameObject.all.Where(go => !go.kept && go.transform.parent == null).ToArray())
                Object.Destroy(go);
            active = sceneBuildIndex;
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            active = 0;
            sceneLoaded = null;
        }
    }
}

namespace UnityEngine
{
    public static class Host
    {
        internal static List<GameObject> fresh = new List<GameObject>();

        // A new process: no objects, empty PlayerPrefs kept in memory only, the first scene, and
        // every stand-in as it starts.
        public static void Reset()
        {
            foreach (GameObject go in GameObject.all.ToArray()) go.DestroyTree();
            fresh.Clear();
            PlayerPrefs.file = null;
            PlayerPrefs.values = new Dictionary<string, object>();
            SceneManager.Reset();
            Application.targetFrameRate = -1;
            Application.platform = RuntimePlatform.Android;
            Application.openedURLs.Clear();
            Application.quit = false;
            Input.multiTouchEnabled = true;
            Input.keysDown.Clear();
            FirebaseAnalytics.log.Clear();
            NativeReviewRequest.requests = 0;
            Store.Reset();
            Advertisement.Reset();
            AndroidJavaObject.calls.Clear();
            AndroidJavaObject.videoWatched = true;
        }

        // Awake, then Start, to the active objects made since the last call, as Unity does when a
        // scene loads.
        public static void StartNew()
        {
            GameObject[] objects = fresh.Where(go => go.activeInHierarchy).ToArray();
            fresh.Clear();
            Send(objects, "Awake");
            Send(objects, "Start");
        }

        public static void Press(KeyCode key) => Input.keysDown.Add(key);

        // One frame: Update to every active object, then the keys pressed for it are let go.
        public static void Update()
        {
            Send(GameObject.all.Where(go => go.activeInHierarchy).ToArray(), "Update");
            Input.keysDown.Clear();
        }

        // Only to objects still active when their turn comes; Awake reaches disabled scripts too,
        // other messages only enabled ones, as in Unity.
        static void Send(GameObject[] objects, string message)
        {
            foreach (MonoBehaviour script in objects.SelectMany(go => go.components.OfType<MonoBehaviour>()).ToArray())
                if (script != null && script.gameObject.activeInHierarchy && (script.enabled || message == "Awake")) Call(script, message, null);
        }

        internal static void Call(MonoBehaviour script, string methodName, object value)
        {
            MethodInfo method = script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null)
                method.Invoke(script, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { value }, null);
        }
    }
}
