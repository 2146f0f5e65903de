// Stand-in for the engine's player loop: it builds scenes through the builders the player
// registers, calls Awake, Start, Update and OnApplicationQuit by name, copies objects for
// Instantiate, applies Destroy and LoadScene at the end of the frame, and prints the screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Scene builders by build index.</summary>
        public static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static int? pendingScene;
        internal static bool quitRequested, quitCancelled;
        static readonly List<Component> all = new List<Component>();
        static readonly HashSet<Component> started = new HashSet<Component>();
        static List<Component> building;
        static DateTime lastFrame = DateTime.Now;

        /// <summary>True once the game has called Application.Quit.</summary>
        public static bool QuitRequested => quitRequested;

        internal static void Print(string line) => Console.WriteLine(line);

        internal static void Show(GameObject g, string change)
        {
            if (building == null && InScene(g)) Print(Label(g) + " " + change);
        }

        static string Label(GameObject g) => (g.transform.parent == null ? "" : g.transform.parent.gameObject.name + "/") + g.name;

        static bool InScene(GameObject g)
        {
            while (g.transform.parent != null) g = g.transform.parent.gameObject;
            return !g.destroyed && roots.Contains(g);
        }

        /// <summary>Every active object of the scene (with hidden ones too if asked), parents before children, in the order they were built.</summary>
        public static IEnumerable<GameObject> Active(bool hidden = false)
        {
            var stack = new Stack<GameObject>(roots.AsEnumerable().Reverse());
            while (stack.Count > 0)
            {
                GameObject g = stack.Pop();
                if ((!g.activeSelf && !hidden) || g.destroyed) continue;
                yield return g;
                for (int i = g.transform.children.Count - 1; i >= 0; i--) stack.Push(g.transform.children[i].gameObject);
            }
        }

        internal static void Added(Component c)
        {
            all.Add(c);
            if (building != null) building.Add(c);
            else Call(c, "Awake");
        }

        internal static void Forget(GameObject g)
        {
            foreach (Component c in g.components) { all.Remove(c); building?.Remove(c); }
            foreach (Transform child in g.transform.children) Forget(child.gameObject);
        }

        static void Call(Component c, string method)
        {
            MethodInfo m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            if (m == null) return;
            try { m.Invoke(c, null); }
            catch (TargetInvocationException e) { Error(e.InnerException); }
        }

        /// <summary>Prints an exception the way the engine's console would, and play goes on.</summary>
        public static void Error(Exception e) => Print(e.GetType().Name + ": " + e.Message);

        /// <summary>Loads the scene of that build index now.</summary>
        public static void LoadScene(int index)
        {
            if (!Scenes.TryGetValue(index, out Action build))
            {
                Print("Scene with build index " + index + " couldn't be loaded: it is not in the build");
                return;
            }
            foreach (GameObject g in roots.Where(g => !g.kept).ToList())
            {
                roots.Remove(g);
                Kill(g);
            }
            building = new List<Component>();
            try { build(); }
            finally
            {
                List<Component> built = building;
                building = null;
                Print("scene " + index);
                foreach (Component c in built) Call(c, "Awake");
            }
        }

        /// <summary>One frame: Start where due, the input, Update on active behaviours, then Destroy and LoadScene.</summary>
        public static void Frame(Action input = null)
        {
            DateTime now = DateTime.Now;
            Time.deltaTime = (float)(now - lastFrame).TotalSeconds;
            lastFrame = now;
            foreach (Component c in all.ToList())
            {
                // Start goes to any MonoBehaviour on an active object, enabled or not, and Update
                // below does the same. Unity calls both only on enabled behaviours.
                if (!c.destroyed && c is MonoBehaviour && c.gameObject.activeInHierarchy && started.Add(c)) Call(c, "Start");
            }
            input?.Invoke();
            foreach (Component c in all.ToList())
            {
                if (!c.destroyed && started.Contains(c) && c.gameObject.activeInHierarchy) Call(c, "Update");
            }
            foreach (Object o in destroyQueue.ToList())
            {
                if (o is GameObject g && !g.destroyed)
                {
                    Show(g, "gone");
                    g.transform.SetParent(null);
                    roots.Remove(g);
                    Kill(g);
                }
            }
            destroyQueue.Clear();
            if (pendingScene is int index)
            {
                pendingScene = null;
                LoadScene(index);
            }
        }

        /// <summary>Closes the window: OnApplicationQuit on every behaviour; false when the game cancelled it.</summary>
        public static bool Quit()
        {
            quitRequested = quitCancelled = false;
            foreach (Component c in all.ToList()) Call(c, "OnApplicationQuit");
            return !quitCancelled;
        }

        static void Kill(GameObject g)
        {
            g.destroyed = true;
            foreach (Component c in g.components) { c.destroyed = true; all.Remove(c); started.Remove(c); }
            foreach (Transform child in g.transform.children) Kill(child.gameObject);
        }

        internal static T Copy<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, parent, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Transform t) ((Transform)pair.Value).position = t.position;
                else if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            }
            foreach (var pair in map.ToList())
            {
                if (pair.Value is Component c && !(c is Transform)) Added(c);
            }
            if (copy.activeInHierarchy) Show(copy, "shown");
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, active = source.activeSelf };
            copy.transform.SetParent(parent);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                var made = (Component)Activator.CreateInstance(c.GetType());
                made.gameObject = copy;
                copy.components.Add(made);
                map[c] = made;
            }
            foreach (Transform child in source.transform.children) CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Every instance field is copied, private unserialized ones too, while Unity's
                    // Instantiate copies only serialized fields. References into the copied tree
                    // are pointed at their copies, as in Unity.
                    object value = f.GetValue(from);
                    if (value is Object o && map.TryGetValue(o, out Object inCopy)) value = inCopy;
                    else if (value is Object[] array)
                    {
                        var mapped = (Object[])array.Clone();
                        for (int i = 0; i < mapped.Length; i++)
                            if (mapped[i] is Object e && map.TryGetValue(e, out Object m)) mapped[i] = m;
                        value = mapped;
                    }
                    f.SetValue(to, value);
                }
            }
        }
    }
}
