// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement): only what
// src/ and play/ call. It holds the loaded scene and runs its life cycle; it renders nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    public class Object
    {
        public string name;

        /// <summary>
        /// Unlike Unity, the rotation argument is ignored, and the copy keeps the original's name
        /// without the "(Clone)" suffix that Unity adds.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = original.Copy();
            copy.transform.position = position;
            SceneManager.roots.Add(copy);
            SceneManager.Wake(copy);
            return copy;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal List<Component> components = new List<Component>();

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            transform = (Transform)Add(types.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (Type t in types.Where(t => t != typeof(RectTransform))) Add(t);
        }

        Component Add(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)Add(typeof(T));
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value && SceneManager.roots.Contains(transform.root.gameObject)) SceneManager.Wake(this);
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => SceneManager.Objects().FirstOrDefault(g => g.tag == tag);

        internal GameObject Copy()
        {// the object, its components and its children, as Instantiate copies them
            GameObject copy = (GameObject)MemberwiseClone();
            copy.components = components.Select(c => c.CopyTo(copy)).ToList();
            copy.transform = (Transform)copy.components[0];
            copy.transform.children = new List<Transform>();
            foreach (Transform child in transform.children) child.gameObject.Copy().transform.SetParent(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal Component CopyTo(GameObject owner)
        {
            Component c = (Component)MemberwiseClone();
            c.gameObject = owner;
            return c;
        }
    }

    /// <summary>A parent's position and rotation add to its children's; it neither swings them round nor scales them.</summary>
    public class Transform : Component
    {
        public Vector3 localPosition, localEulerAngles, localScale = new Vector3(1, 1, 1);
        public Transform parent { get; private set; }
        internal List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }
        public Vector3 eulerAngles
        {
            get { return parent == null ? localEulerAngles : parent.eulerAngles + localEulerAngles; }
            set { localEulerAngles = parent == null ? value : value - parent.eulerAngles; }
        }
        public Transform root => parent == null ? this : parent.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent)
        {// the world position and rotation stay
            Vector3 pos = position, rot = eulerAngles;
            parent?.children.Remove(this);
            SceneManager.roots.Remove(gameObject);
            parent = newParent;
            if (newParent == null) SceneManager.roots.Add(gameObject);
            else newParent.children.Add(this);
            position = pos;
            eulerAngles = rot;
        }
    }

    public class RectTransform : Transform { }

    public class Collider : Component { public bool enabled = true; }

    public class ParticleSystem : Component
    {
        public float time;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Animator : Component
    {
        public string lastTrigger;// stand-in only: what the animation was last told
        public void SetTrigger(string name) { lastTrigger = name; }
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class AudioSource : Component
    {// the speaker
        /// <summary>
        /// Unlike Unity, no sound plays: the clip's name goes into Debug.printed, which Play.Screen
        /// prints.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { Debug.printed.Add("sound " + clip.name); }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        internal void Call(string methodName)
        {
            // Unlike Unity, a Start that returns IEnumerator is invoked but never run as a
            // coroutine, so its body does not execute.
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(this, null);
        }

        public void Invoke(string methodName, float time) { SceneManager.invokes.Add((this, methodName, SceneManager.clock + time)); }
    }

    public static class Time
    {
        public static float deltaTime, timeScale = 1;
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> given = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        public static void Press(KeyCode key) { given.Add(key); }// stand-in only: down in the next frame
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    }

    public static class Random
    {
        static readonly System.Random rnd = new System.Random();
        /// <summary>
        /// Unity's float Range can return max; here max is excluded.
        /// </summary>
        public static float Range(float min, float max) => min + (float)rnd.NextDouble() * (max - min);
        public static int Range(int min, int max) => rnd.Next(min, max);
    }

    public static class Debug
    {
        public static readonly List<string> printed = new List<string>();// stand-in only: what was printed and played
        public static void Log(object message) { printed.Add(message.ToString()); }
    }

    /// <summary>Kept in a file outside the repository, so a saved value survives a restart.</summary>
    public static class PlayerPrefs
    {
        public static string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GameS", "PlayerPrefs.txt");

        static Dictionary<string, string> Read() =>
            File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();

        public static string GetString(string key, string defaultValue) => Read().TryGetValue(key, out string v) ? v : defaultValue;

        public static void SetString(string key, string value)
        {
            Dictionary<string, string> all = Read();
            all[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllLines(file, all.Select(p => p.Key + "=" + p.Value));
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
        public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
    }

    public struct Quaternion { public static Quaternion identity => new Quaternion(); }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1; }

        public static Color HSVToRGB(float H, float S, float V)
        {
            float h = (H - (float)Math.Floor(H)) * 6, f = h - (int)h;
            float p = V * (1 - S), q = V * (1 - S * f), t = V * (1 - S * (1 - f));
            switch ((int)h)
            {
                case 0: return new Color(V, t, p);
                case 1: return new Color(q, V, p);
                case 2: return new Color(p, V, t);
                case 3: return new Color(p, q, V);
                case 4: return new Color(t, p, V);
                default: return new Color(V, p, q);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1);
        float fill = 1;
        public float fillAmount { get { return fill; } set { fill = Math.Clamp(value, 0, 1); } }
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Text : Component { public string text = ""; }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public string name; }

    public static class SceneManager
    {
        public static readonly Dictionary<string, Func<GameObject[]>> scenes = new Dictionary<string, Func<GameObject[]>>();// stand-in only: the builders of the known scenes
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<(MonoBehaviour b, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static float clock;
        static string current = "";

        public static Scene GetActiveScene() => new Scene { name = current };

        /// <summary>
        /// Unity completes LoadScene in the next frame; here the scene is swapped at once. A name
        /// with no registered builder gives an empty scene, where Unity logs an error.
        /// </summary>
        public static void LoadScene(string sceneName)
        {// the old scene's objects, tweens and invokes end; the new one is built and woken
            roots.Clear();
            invokes.Clear();
            DOTween.KillAll();
            current = sceneName;
            if (scenes.TryGetValue(sceneName, out Func<GameObject[]> build)) roots.AddRange(build());
            foreach (GameObject g in roots.ToArray()) Wake(g);
        }

        internal static IEnumerable<GameObject> Objects() => roots.ToArray().SelectMany(Tree).Where(g => g.activeInHierarchy);

        static IEnumerable<GameObject> Tree(GameObject g) =>
            new[] { g }.Concat(g.transform.children.ToArray().SelectMany(c => Tree(c.gameObject)));

        internal static void Wake(GameObject g)
        {// Awake once the object is first active
            if (!g.activeInHierarchy) return;
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().Where(b => !b.awoken))
            {
                b.awoken = true;
                b.Call("Awake");
            }
            foreach (Transform child in g.transform.children.ToArray()) Wake(child.gameObject);
        }

        /// <summary>Stand-in only: one frame of the given seconds: Start, Update, due invokes, then the tweens.</summary>
        public static void Frame(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            Input.down.Clear();
            Input.down.UnionWith(Input.given);
            Input.given.Clear();
            MonoBehaviour[] all = Objects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
            foreach (MonoBehaviour b in all.Where(b => !b.started))
            {
                b.started = true;
                b.Call("Start");
            }
            foreach (MonoBehaviour b in all.Where(b => b.gameObject.activeInHierarchy)) b.Call("Update");
            clock += Time.deltaTime;
            foreach (var due in invokes.Where(i => i.at <= clock).OrderBy(i => i.at).ToArray())
            {
                invokes.Remove(due);
                due.b.Call(due.method);
            }
            DOTween.Update(Time.deltaTime);
        }
    }
}
