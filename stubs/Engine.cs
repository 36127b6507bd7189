// Stand-in for the Unity engine: the player loop that the host steps frame by frame, time, input,
// stored preferences, scenes and resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The host's side of the engine: scenes, resources and prefabs, and the frame loop.</summary>
    public static class Engine
    {
        /// <summary>Exceptions thrown by the scripts' messages, written to stderr.</summary>
        public static int Errors;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        internal static List<KeyValuePair<double, Action>> invokes = new List<KeyValuePair<double, Action>>();
        static List<KeyValuePair<double, Action>> routines = new List<KeyValuePair<double, Action>>();
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static bool building;
        internal static string scene = "", nextScene;
        internal static int frame, loadFrame;

        internal static double Now { get { return frame * (double)Time.deltaTime; } }

        public static void AddScene(string name, Action build) { scenes[name] = build; }
        public static void AddResource(string path, GameObject asset) { resources[path] = Prefab(asset); }

        /// <summary>Makes an object an asset: it never runs, never collides and is not in the scene.</summary>
        public static GameObject Prefab(GameObject g)
        {
            g.asset = true;
            objects.Remove(g);
            foreach (Transform child in g.transform.children) Prefab(child.gameObject);
            return g;
        }

        /// <summary>Drops every scene object and builds the scene registered under that name; a name with no scene is an error and loads nothing.</summary>
        public static void Load(string name)
        {
            if (!scenes.ContainsKey(name)) { nextScene = null; Console.Error.WriteLine("Scene '" + name + "' couldn't be loaded: the host holds no scene of that name."); return; }
            foreach (GameObject g in objects.ToArray()) g.DestroyNow();
            destroys.Clear(); invokes.Clear(); routines.Clear();
            Physics.pairs.Clear();
            scene = name;
            nextScene = null;
            loadFrame = frame;
            building = true;
            try { scenes[name](); } finally { building = false; }
            foreach (GameObject g in objects.ToArray()) if (g.transform.parentT == null) Enable(g);
        }

        /// <summary>One frame with this input: the mouse button held or not, where it is, the keys held.</summary>
        public static void Step(bool mouse = false, Vector3 mousePosition = default(Vector3), params KeyCode[] keys)
        {
            frame++;
            Input.Next(mouse, mousePosition, keys);
            foreach (MonoBehaviour b in Behaviours())
                if (!b.started && Live(b)) { b.started = true; Call(b, "Start"); }
            // Only FixedUpdate and Update are sent, each exactly once per frame; Unity also sends
            // LateUpdate and can run FixedUpdate zero or several times in a frame.
            Send("FixedUpdate");
            Physics.Step();
            Send("Update");
            RunDue(invokes);
            RunDue(routines);
            foreach (var d in destroys.Where(d => d.Value <= Now + 1e-4).ToArray())
            {
                destroys.Remove(d);
                d.Key.DestroyNow();
            }
            if (nextScene != null) Load(nextScene);
        }

        /// <summary>Runs, in time order, what was set to run by now.</summary>
        static void RunDue(List<KeyValuePair<double, Action>> timers)
        {
            foreach (var t in timers.Where(t => t.Key <= Now + 1e-4).OrderBy(t => t.Key).ToArray())
            {
                timers.Remove(t);
                t.Value();
            }
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return objects.ToArray().SelectMany(g => g.components.ToArray()).OfType<MonoBehaviour>();
        }

        static bool Live(Behaviour b) { return b && b.enabled && b.gameObject.activeInHierarchy; }

        static void Send(string message)
        {
            foreach (MonoBehaviour b in Behaviours()) if (b.started && Live(b)) Call(b, message);
        }

        internal static void Enable(GameObject g)
        {
            if (building || g.asset || !g.activeInHierarchy) return;
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray()) if (b.enabled) Call(b, "OnEnable");
            foreach (Transform child in g.transform.children.ToArray()) Enable(child.gameObject);
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner) return;
            try
            {
                if (!routine.MoveNext()) return;
            }
            catch (Exception e) { Fail(e); return; }
            var wait = routine.Current as WaitForSeconds;
            routines.Add(new KeyValuePair<double, Action>(Now + (wait == null ? Time.deltaTime : wait.seconds), () => Resume(owner, routine)));
        }

        /// <summary>Calls a message or method by name, private or public, on a live script.</summary>
        public static object Call(MonoBehaviour b, string name, params object[] args)
        {
            if (!b) return null;
            string key = b.GetType().FullName + "." + name;
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
                methods[key] = m = b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
            if (m == null) return null;
            try { return m.Invoke(b, args); }
            catch (TargetInvocationException e) { Fail(e.InnerException); return null; }
        }

        static void Fail(Exception e)
        {
            Errors++;
            Console.Error.WriteLine(e);
        }
    }

    public static class Time
    {
        /// <summary>
        /// Always 0.02 in this stub, so game time advances by frame count; in Unity, deltaTime is
        /// the measured time of the last frame.
        /// </summary>
        public static float deltaTime { get { return 0.02f; } }
        public static float time { get { return (float)Engine.Now; } }
        public static float timeSinceLevelLoad { get { return (Engine.frame - Engine.loadFrame) * deltaTime; } }
    }

    /// <summary>
    /// Only these few keys exist here, unlike Unity's full KeyCode list.
    /// </summary>
    public enum KeyCode { None, LeftArrow, RightArrow, UpArrow, DownArrow, Q, W, E, F5, F9, F10 }

    public static class Input
    {
        static KeyCode[] keys = new KeyCode[0], lastKeys = new KeyCode[0];
        static bool mouse, lastMouse;
        public static Vector3 mousePosition { get; private set; }

        internal static void Next(bool held, Vector3 position, KeyCode[] held_keys)
        {
            lastKeys = keys; keys = held_keys;
            lastMouse = mouse; mouse = held;
            mousePosition = position;
        }

        public static bool GetKey(KeyCode k) { return keys.Contains(k); }
        public static bool GetKeyDown(KeyCode k) { return keys.Contains(k) && !lastKeys.Contains(k); }
        /// <summary>
        /// The button argument is ignored, and every button reads the one held button; Unity tracks
        /// each button separately.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return mouse && !lastMouse; }
        public static bool GetMouseButtonUp(int button) { return !mouse && lastMouse; }
    }

    /// <summary>Kept for the process.</summary>
    public static class PlayerPrefs
    {
        static SortedDictionary<string, object> values = new SortedDictionary<string, object>();
        public static IDictionary<string, object> Stored { get { return values; } }

        static T Get<T>(string key, T fallback) { object v; return values.TryGetValue(key, out v) && v is T ? (T)v : fallback; }
        public static int GetInt(string key, int fallback = 0) { return Get(key, fallback); }
        public static float GetFloat(string key, float fallback = 0) { return Get(key, fallback); }
        public static string GetString(string key, string fallback = "") { return Get(key, fallback); }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static void DeleteKey(string key) { values.Remove(key); }
        public static void DeleteAll() { values.Clear(); }
        /// <summary>
        /// Does nothing here: values live only in memory for the process, whereas Unity writes them
        /// to disk.
        /// </summary>
        public static void Save() { }
    }

    public static class Resources
    {
        public static Object Load(string path) { Object o; return Engine.resources.TryGetValue(path, out o) ? o : null; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>The load happens at the end of the frame.</summary>
        public static void LoadScene(string name) { Engine.nextScene = name; }
        public static Scene GetActiveScene() { return new Scene { name = Engine.scene }; }
    }
}
