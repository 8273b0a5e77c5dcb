// Stand-in for the Unity engine (UnityEngine): plain objects and components that let the game's
// scripts run without the engine, with no renderer and no physics. It calls no Awake, Start or
// Update by itself: the host (tests, example) does, through Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;

        internal virtual bool Alive => !destroyed;

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || !a.Alive, bNull = b is null || !b.Alive;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Destroys at once, unlike Unity, which waits until the end of the frame; a component also
        /// leaves its object's list right away.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go) go.DestroyTree();
            else if (obj is Component c) { c.destroyed = true; c.gameObject.components.Remove(c); }
        }

        public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? (GameObject)target).kept = true;

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object =>
            GameObject.all.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToArray();
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        internal bool kept;
        bool active = true;

        public string tag = "Untagged";
        public Transform transform;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            all.Add(this);
            Host.fresh.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => active = value;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        // Itself first, then its children depth first; inactive objects are skipped.
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default;
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
                if (found == null) found = child.gameObject.GetComponentInChildren<T>();
            return found;
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        /// <summary>
        /// A name with slashes is matched whole here, unlike Unity, which reads it as a path
        /// through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => all.FirstOrDefault(go => go.activeInHierarchy && go.name == name);
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag) => all.Where(go => go.activeInHierarchy && go.tag == tag).ToArray();

        // Calls the method of that name, private ones too, on every script of the object.
        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToArray())
                Host.Call(script, methodName, value);
        }

        internal void DestroyTree()
        {
            destroyed = true;
            all.Remove(this);
            foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyTree();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal override bool Alive => !destroyed && gameObject.Alive;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public bool isActiveAndEnabled => this != null && enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        // Runs the coroutine to its end at once, nested ones included: yields only mark steps.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            while (routine.MoveNext())
                if (routine.Current is IEnumerator nested) StartCoroutine(nested);
            return new Coroutine();
        }

        public static void print(object message) => Debug.Log(message);
    }

    public class Coroutine { }

    public class WaitForSeconds
    {
        /// <summary>
        /// The seconds are ignored and no time passes, unlike Unity, which resumes the coroutine
        /// only after that delay.
        /// </summary>
        public WaitForSeconds(float seconds) { }
    }

    public class SerializeFieldAttribute : Attribute { }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        /// <summary>
        /// Keeps localPosition as it was, so the world position moves with the new parent, unlike
        /// Unity, whose parent setter keeps the world position.
        /// </summary>
        public Transform parent
        {
            get => parentTransform;
            set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
        }

        /// <summary>
        /// Adds parent positions only, unlike Unity, which also applies the parents' rotation and
        /// scale.
        /// </summary>
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public int childCount => children.Count;
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public override string ToString() => $"({x}, {y}, {z})";
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 up => new Vector2(0, 1);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1, 1);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static void InitState(int seed) => random = new System.Random(seed);
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public enum RuntimePlatform { OSXPlayer = 0, IPhonePlayer = 8, Android = 11 }

    public static class Application
    {
        internal static readonly string[] buildSettings = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "BuildSettings.txt"))
            .Where(line => line != "" && !line.StartsWith("#")).ToArray();

        public static int targetFrameRate = -1;
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static List<string> openedURLs = new List<string>();
        public static bool quit;

        public static string version => buildSettings[0];
        /// <summary>
        /// Only records the URL, unlike Unity, which opens it.
        /// </summary>
        public static void OpenURL(string url) => openedURLs.Add(url);

        public static void Quit()
        {
            PlayerPrefs.Save();
            quit = true;
        }
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static bool multiTouchEnabled = true;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    }

    public static class Resources
    {
        /// <summary>
        /// Looks only for a .png file and gives an empty object named after it, unlike Unity, which
        /// loads the asset's content.
        /// </summary>
        public static T Load<T>(string path) where T : Object, new() =>
            File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png")) ? new T { name = Path.GetFileName(path) } : null;

        /// <summary>
        /// Does nothing, unlike Unity, which unloads unreferenced assets and returns an
        /// AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    // Kept in a file, read at first use and written on Save.
    public static class PlayerPrefs
    {
        internal static string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity3d", "PlayerPrefs.txt");
        internal static Dictionary<string, object> values;

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    if (File.Exists(file))
                        foreach (string[] f in File.ReadAllLines(file).Select(line => line.Split('\t')))
                            values[f[0]] = f[1] == "int" ? int.Parse(f[2]) : f[2];
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value;
        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void Save()
        {
            if (file == null) return;
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllLines(file, Values.Select(p => p.Key + "\t" + (p.Value is int ? "int" : "string") + "\t" + p.Value));
        }
    }

    public class Camera : Behaviour
    {
        public float aspect = 16f / 9f;
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class Canvas : Behaviour { }
    public class ParticleSystem : Component { }
    public class Collider2D : Behaviour { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    // Records what it was asked to play, so a run can show it.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying;
        public List<string> played = new List<string>();

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) => played.Add(clip?.name);
        public void Play() { isPlaying = true; played.Add(clip?.name); }
        public void Stop() => isPlaying = false;
    }

    // Records the triggers and states it was asked for.
    public class Animator : Behaviour
    {
        public List<string> played = new List<string>();
        public void SetTrigger(string name) => played.Add(name);
        public void Play(int stateNameHash) => played.Add("state " + stateNameHash);
    }

    public enum RigidbodyConstraints2D { None = 0, FreezeAll = 7 }
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float mass = 1f;
        public bool isKinematic;
        public RigidbodyConstraints2D constraints;

        // With no physics step, every force acts at once on the velocity.
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) => velocity += force * (1f / mass);
    }

    public struct JointMotor2D
    {
        public float motorSpeed, maxMotorTorque;
    }

    public class WheelJoint2D : Behaviour
    {
        public bool useMotor;
        public JointMotor2D motor;
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }
}
