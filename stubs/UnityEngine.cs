// Stand-in for the game engine's core module (UnityEngine): objects, components, the scene's
// objects, prefabs, the window, the application, maths, time, logging and JSON. Called members
// only. There is no renderer: each change to what a player sees prints one line (Engine.Show).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        static bool Gone(Object o) => o is null || o.destroyed;
        public static implicit operator bool(Object o) => !Gone(o);
        public static bool operator ==(Object a, Object b) => Gone(a) ? Gone(b) : !Gone(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Copy(original, parent);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T copy = Engine.Copy(original, parent);
            ((copy as GameObject)?.transform ?? (copy as Component).transform).position = position;
            return copy;
        }

        public static void Destroy(Object obj) => Engine.destroyQueue.Add(obj);

        public static void DontDestroyOnLoad(Object target) => ((target as GameObject) ?? (target as Component).gameObject).kept = true;
    }

    public sealed class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        internal bool active = true;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            // Every new object gets a RectTransform here, while Unity gives a plain Transform to
            // an object made with new GameObject.
            transform = new RectTransform { gameObject = this };
            components.Add(transform);
            Engine.roots.Add(this);
        }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && !destroyed &&
            (transform.parent == null ? Engine.roots.Contains(this) : transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Engine.Show(this, value ? "shown" : "hidden");
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            Engine.Added(c);
            return c;
        }

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            if (activeInHierarchy) Collect(this, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject g, List<T> found)
        {
            found.AddRange(g.components.OfType<T>());
            foreach (Transform child in g.transform.children)
                if (child.gameObject.activeSelf) Collect(child.gameObject, found);
        }

        public static GameObject Find(string name) => Engine.Active().FirstOrDefault(g => g.name == name);

        /// <summary>
        /// A tag that is not defined gives null here, unlike Unity, which throws. As in Unity, only
        /// active objects are searched.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.Active().FirstOrDefault(g => g.tag == tag);
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 position;

        public Transform parent => parentTransform;

        /// <summary>Used by the player to build a scene's hierarchy.</summary>
        public void SetParent(Transform newParent)
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            else Engine.roots.Remove(gameObject);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            else Engine.roots.Add(gameObject);
        }
    }

    public class RectTransform : Transform { }

    public class Behaviour : Component
    {
        bool on = true;

        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                Engine.Show(gameObject, GetType().Name + (value ? " on" : " off"));
            }
        }
    }

    public class MonoBehaviour : Behaviour { }

    public class Animator : Behaviour
    {
        /// <summary>
        /// Only prints the trigger: no animation runs and no animation event fires, as they could
        /// in Unity.
        /// </summary>
        public void SetTrigger(string name) => Engine.Show(gameObject, "trigger " + name);
    }

    public class LineRenderer : Behaviour
    {
        Vector3[] points = new Vector3[0];

        public int positionCount
        {
            get => points.Length;
            set
            {
                if (value == points.Length) return;
                Array.Resize(ref points, value);
                Engine.Show(gameObject, "line of " + value + " points");
            }
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (points[index].Equals(position)) return;
            points[index] = position;
            Engine.Show(gameObject, "point " + index + " at " + position);
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public override string ToString() => FormattableString.Invariant($"({x:0.00}, {y:0.00}, {z:0.00})");
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Resolution
    {
        public int width, height;
    }

    /// <summary>The monitor's size is the setting GAME_MONITOR ("WIDTHxHEIGHT", 1920x1080 when unset).</summary>
    public static class Screen
    {
        /// <summary>
        /// Width and height stay 0 until SetResolution is called, while Unity reports the window's
        /// size from the start.
        /// </summary>
        public static int width { get; private set; }
        public static int height { get; private set; }
        public static bool fullScreen { get; set; }

        public static Resolution currentResolution
        {
            get
            {
                string[] size = (Environment.GetEnvironmentVariable("GAME_MONITOR") ?? "1920x1080").Split('x');
                return new Resolution { width = int.Parse(size[0]), height = int.Parse(size[1]) };
            }
        }

        public static void SetResolution(int w, int h, bool full)
        {
            // A call with the same size but another full-screen flag is ignored here, while Unity
            // would still switch the mode.
            if (w == width && h == height) return;
            width = w;
            height = h;
            fullScreen = full;
            Engine.Print("window " + w + "x" + h);
        }
    }

    /// <summary>Saves go to the folder named by the setting GAME_DATA_DIR.</summary>
    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR") ??
                    Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MoneyGame");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static void Quit() => Engine.quitRequested = true;

        public static void CancelQuit() => Engine.quitCancelled = true;
    }

    public static class Mathf
    {
        public static float Round(float f) => MathF.Round(f);
        public static int RoundToInt(float f) => (int)MathF.Round(f);
        public static int CeilToInt(float f) => (int)MathF.Ceiling(f);
        public static int Min(int a, int b) => Math.Min(a, b);
    }

    public static class Random
    {
        static readonly System.Random source = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) => source.Next(minInclusive, maxExclusive);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print(message?.ToString());
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Writes public fields and public properties through System.Text.Json. Unity's JsonUtility
        /// writes only fields, public or marked SerializeField, and no properties.
        /// </summary>
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    /// <summary>Prefabs by name; the player adds them before the first scene loads.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        public static Object Load(string name) => prefabs.TryGetValue(name, out GameObject prefab) ? prefab : null;

        public static void Add(string name, GameObject prefab)
        {
            Engine.roots.Remove(prefab);
            Engine.Forget(prefab);
            prefabs[name] = prefab;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex;
    }
}

namespace UnityEngine.TextCore
{
    // The game's files import this namespace and use nothing from it.
    internal static class Unused { }
}
