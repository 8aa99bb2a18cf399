// Stand-in for Unity's player loop and its static services (Time, Input, Screen, Application, PlayerPrefs, Debug, SystemInfo): the host drives it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    // What the host (example/ and the tests) calls: build a scene, run frames, feed input, read the frame's GUI calls.
    public static class Engine
    {
        static readonly List<GameObject> scene = new List<GameObject>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
        static bool building;
        static float fixedTime;
        internal static string pendingLevel;
        internal static bool pendingQuit;

        public static Action<string> SceneBuilder;
        public static Action<string> Log = Console.WriteLine;
        public static Action<string> Loaded;
        public static Action Quit;
        public static readonly List<Exception> Errors = new List<Exception>();
        public static readonly List<GuiCall> GuiCalls = new List<GuiCall>();

        static Engine() { CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture; CultureInfo.CurrentCulture = CultureInfo.InvariantCulture; }

        // A prefab: an object kept out of the scene, that only Instantiate brings in.
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            MakeAsset(go);
            return go;
        }

        public static void LoadScene(string name)
        {
            pendingLevel = null;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Unload();
            Time.timeSinceLevelLoad = 0;
            Application.loadedLevelName = name;
            building = true;
            try { SceneBuilder(name); }
            finally { building = false; }
            if (Loaded != null) Loaded(name);
            foreach (GameObject go in scene.ToArray()) Wake(go, false);
        }

        public static void SetInput(Touch[] touches, params KeyCode[] keysUp)
        {
            Input.touches = touches;
            Input.keysUp = new List<KeyCode>(keysUp);
        }

        static void Unload()
        {
            foreach (GameObject go in scene.ToArray()) if (go.transform.parent == null) DestroyNow(go);
            scene.Clear();
            destroys.Clear();
        }

        public static void ApplicationPause(bool pause) { Broadcast("OnApplicationPause", new object[] { pause }); }

        // The app goes to the background: paused, some seconds of real time pass with no frames, then it comes back.
        public static void Background(float seconds)
        {
            ApplicationPause(true);
            Time.realtimeSinceStartup += seconds;
            ApplicationPause(false);
        }

        public static IEnumerable<GameObject> SceneObjects() { return scene.ToArray(); }

        public static void Frame()
        {
            // Each frame counts as exactly 1/30 s of real time and timeScale/30 s of game time,
            // unlike Unity, which measures the real time between frames; with the default
            // fixedDeltaTime of 0.02 the fixed-step loop below runs once, then twice, in turn
            // (game time 0.033 passes one step at 0.02, and 0.067 passes steps at 0.04 and 0.06).
            Time.frameCount++;
            Time.realtimeSinceStartup += 1f / 30;
            float dt = Time.timeScale / 30;
            Time.time += dt;
            Time.timeSinceLevelLoad += dt;
            foreach (MonoBehaviour b in Behaviours())
                if (!b.started && b.go.activeInHierarchy && !b.destroyed)
                {
                    b.started = true;
                    Send(b, "Start", null);
                }
            Time.deltaTime = Time.fixedDeltaTime;
            while (fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                fixedTime += Time.fixedDeltaTime;
                Broadcast("FixedUpdate", null);
                foreach (Rigidbody body in Object.FindObjectsOfType(typeof(Rigidbody))) body.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = dt;
            Broadcast("Update", null);
            foreach (MonoBehaviour b in Behaviours())
                foreach (Coroutine c in b.coroutines.ToArray())
                    if (!c.done && b.go.activeInHierarchy && b.Ready(c)) b.Step(c);
            Broadcast("LateUpdate", null);
            GuiCalls.Clear();
            Broadcast("OnGUI", null);
            foreach (var pair in destroys.ToArray())
                if (pair.Value <= Time.time)
                {
                    destroys.Remove(pair);
                    DestroyNow(pair.Key);
                }
            if (pendingQuit)
            {
                // Quitting disables and destroys the scene's objects before the player ends.
                pendingQuit = false;
                Unload();
                if (Quit != null) Quit();
            }
            else if (pendingLevel != null) LoadScene(pendingLevel);
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in scene.ToArray())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) list.Add((MonoBehaviour)c);
            return list;
        }

        static void Broadcast(string message, object[] args)
        {
            foreach (MonoBehaviour b in Behaviours())
                if (b.enabled && b.go.activeInHierarchy && !b.destroyed && (b.started || message == "OnApplicationPause"))
                {
                    if (message == "OnGUI") { GUI.color = Color.white; GUI.matrix = Matrix4x4.identity; GUI.skin = GUI.defaultSkin; } // each script's OnGUI starts afresh
                    Send(b, message, args);
                }
        }

        internal static void Register(GameObject go) { scene.Add(go); }

        internal static void MakeAsset(GameObject go)
        {
            go.isAsset = true;
            scene.Remove(go);
            foreach (Transform child in go.transform.children) MakeAsset(child.gameObject);
        }

        internal static void Added(Component c)
        {
            if (!building && !c.go.isAsset && c.go.activeInHierarchy && c is MonoBehaviour) Wake((MonoBehaviour)c);
        }

        internal static void Activate(GameObject go)
        {
            if (!building) Wake(go, true);
        }

        static void Wake(GameObject go, bool recursive)
        {
            if (!go.activeInHierarchy || go.isAsset) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour && !((MonoBehaviour)c).awoken && go.activeInHierarchy) Wake((MonoBehaviour)c);
            if (recursive) foreach (Transform child in go.transform.children.ToArray()) Wake(child.gameObject, true);
        }

        static void Wake(MonoBehaviour b)
        {
            b.awoken = true;
            Send(b, "Awake", null);
            if (b.enabled && b.go.activeInHierarchy && !b.destroyed) Send(b, "OnEnable", null);
        }

        // Runs a change of activity, then sends OnDisable/OnEnable (Awake first, if never sent) to what it turned off or on.
        internal static void ChangeActive(GameObject go, Action change)
        {
            var tree = new List<GameObject>();
            Collect(go, tree);
            var before = tree.ConvertAll(g => g.activeInHierarchy);
            change();
            if (go.isAsset || building) return;
            for (int i = 0; i < tree.Count; i++)
                if (before[i] != tree[i].activeInHierarchy)
                    foreach (Component c in tree[i].components.ToArray())
                    {
                        var b = c as MonoBehaviour;
                        if (b == null || !tree[i].activeInHierarchy && !b.awoken) continue;
                        if (!tree[i].activeInHierarchy)
                        {
                            b.StopAllCoroutines();
                            if (b.enabled) Send(b, "OnDisable", null);
                        }
                        else if (!b.awoken) Wake(b);
                        else if (b.enabled) Send(b, "OnEnable", null);
                    }
        }

        static void Collect(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.children) Collect(child.gameObject, tree);
        }

        internal static void ScheduleDestroy(Object obj, float when)
        {
            destroys.Add(new KeyValuePair<Object, float>(obj, when));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            var go = obj as GameObject;
            if (go == null)
            {
                var c = (Component)obj;
                if (c is Transform) { DestroyNow(c.go); return; }
                Destroyed(c);
                c.go.components.Remove(c);
                return;
            }
            foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
            foreach (Component c in go.components.ToArray()) Destroyed(c);
            go.destroyed = true;
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            scene.Remove(go);
        }

        static void Destroyed(Component c)
        {
            var b = c as MonoBehaviour;
            if (b != null && b.awoken)
            {
                b.StopAllCoroutines();
                if (b.enabled && b.go.activeInHierarchy) Send(b, "OnDisable", null);
                Send(b, "OnDestroy", null);
            }
            c.destroyed = true;
        }

        internal static MethodInfo FindMessage(Type type, string name, int parameters)
        {
            string key = type.FullName + "." + name + parameters;
            MethodInfo found;
            if (messages.TryGetValue(key, out found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && (parameters < 0 ? m.GetParameters().Length <= 1 : m.GetParameters().Length == parameters)) { found = m; break; }
            messages[key] = found;
            return found;
        }

        static void Send(MonoBehaviour b, string message, object[] args)
        {
            MethodInfo m = FindMessage(b.GetType(), message, args == null ? 0 : args.Length);
            if (m != null) Invoke(b, m, args);
        }

        internal static void Invoke(MonoBehaviour b, MethodInfo m, object[] args)
        {
            try
            {
                object result = m.Invoke(b, args);
                if (result is System.Collections.IEnumerator) b.StartCoroutine((System.Collections.IEnumerator)result);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Log("Exception: " + e);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1;
        public static float timeSinceLevelLoad { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None, Escape, Space, Return, Menu }

    public struct Touch
    {
        public Touch(int fingerId, Vector2 position, Vector2 deltaPosition, TouchPhase phase)
        {
            this.fingerId = fingerId;
            this.position = position;
            this.deltaPosition = deltaPosition;
            this.phase = phase;
        }

        public int fingerId { get; private set; }
        public Vector2 position { get; private set; }
        public Vector2 deltaPosition { get; private set; }
        public TouchPhase phase { get; private set; }
    }

    public static class Input
    {
        internal static List<KeyCode> keysUp = new List<KeyCode>();
        public static Touch[] touches { get; internal set; } = new Touch[0];
        public static int touchCount { get { return touches.Length; } }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
        /// <summary>
        /// This counts keys released in the frame, as given to Engine.SetInput, plus any touch,
        /// whereas Unity's anyKey reports keys or mouse buttons held down.
        /// </summary>
        public static bool anyKey { get { return keysUp.Count > 0 || touches.Length > 0; } }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 960;
        public static int height { get; private set; } = 640;
        /// <summary>
        /// The size starts at a fixed 960x640 rather than the real display, and the fullscreen
        /// argument is ignored.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, Unknown
    }

    public static class Application
    {
        const string Codes = "af ar eu be bg ca zh cs da nl en et fo fi fr de el he hu is id it ja ko lv lt no pl pt ro ru sh sk sl es sv th tr uk vi";

        public static string loadedLevelName { get; internal set; }
        public static void LoadLevel(string name) { Engine.pendingLevel = name; }
        public static void Quit() { Engine.pendingQuit = true; }

        // The phone's language: the process's LANG, as "es_ES.UTF-8".
        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = Environment.GetEnvironmentVariable("LANG") ?? "";
                string code = lang.Length >= 2 ? lang.Substring(0, 2).ToLowerInvariant() : "";
                if (code == "nb" || code == "nn") code = "no";
                int index = Array.IndexOf(Codes.Split(' '), code);
                // This reads the LANG environment variable instead of asking the system: an unset
                // LANG or the "C" locale gives English, "nb" and "nn" count as Norwegian, and any
                // two-letter code not in Codes gives Unknown.
                return index < 0 ? (code == "c" || code == "" ? SystemLanguage.English : SystemLanguage.Unknown) : (SystemLanguage)index;
            }
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string file = "PlayerPrefs.txt";

        // The host sets the file that keeps the preferences between runs.
        public static string path { get { return file; } set { file = value; values = null; } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(file))
                        foreach (string line in File.ReadAllLines(file))
                        {
                            int eq = line.IndexOf('=');
                            if (eq > 0) values[line.Substring(0, eq)] = line.Substring(eq + 1);
                        }
                }
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static int GetInt(string key) { string v; return Values.TryGetValue(key, out v) ? (int)float.Parse(v, CultureInfo.InvariantCulture) : 0; }
        public static float GetFloat(string key) { string v; return Values.TryGetValue(key, out v) ? float.Parse(v, CultureInfo.InvariantCulture) : 0; }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
        public static void SetFloat(string key, float value) { Values[key] = value.ToString("R", CultureInfo.InvariantCulture); }
        public static void DeleteAll() { Values.Clear(); }

        /// <summary>
        /// Only this call writes the file, as key=value lines; Unity also writes preferences to
        /// disk when the application quits, which the Engine quit path here does not do.
        /// </summary>
        public static void Save()
        {
            var lines = new List<string>();
            foreach (var pair in Values) lines.Add(pair.Key + "=" + pair.Value);
            File.WriteAllLines(file, lines);
        }
    }

    public static class Debug
    {
        /// <summary>
        /// This is fixed at false, unlike Unity, where it is true in the Editor and in development
        /// builds.
        /// </summary>
        public static bool isDebugBuild { get { return false; } }
        public static void Log(object message) { Engine.Log(message == null ? "Null" : message.ToString()); }
        /// <summary>
        /// This draws nothing here; in Unity the line shows in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class SystemInfo
    {
        public static int processorCount { get; set; } = Environment.ProcessorCount;
    }

    public static class QualitySettings
    {
        public static string[] names = { "Super simple", "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        public static int level = 4;
        public static int GetQualityLevel() { return level; }
        /// <summary>
        /// The second argument is ignored, whereas Unity uses it to decide whether costly settings
        /// changes are applied.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
    }
}
