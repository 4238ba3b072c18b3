// Stand-in for Unity's player loop (StandIn.Engine, the host-facing API) and Time, Input, Touch, KeyCode, Screen, Application.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    public class GuiDraw
    {
        public string Kind; public Rect Rect; public string Text; public string Image; public string Style; public Color Color;
    }

    public static class Engine
    {
        public static Action<string> Output = Console.WriteLine;
        public static readonly List<string> SceneNames = new List<string>();
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static string GameServer;
        public static event Action Resetting;
        public static bool QuitRequested { get; internal set; }
        public static IReadOnlyList<GuiDraw> Drawn => drawn;

        internal static string DataPath;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static string pendingLevel;
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static List<GuiDraw> frameDraws = new List<GuiDraw>();
        static List<GuiDraw> drawn = new List<GuiDraw>();
        internal static Vector2? guiClick;
        static HashSet<(int, int)> overlapping = new HashSet<(int, int)>();
        static readonly List<FrameInput> inputQueue = new List<FrameInput>();
        static int lastMouse = -1, lastKey = -1, lastTouch = -1;
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal class Invocation { public MonoBehaviour owner; public string method; public float due; }
        class FrameInput { public Vector2? down, up; public List<KeyCode> keys = new List<KeyCode>(); public List<UnityEngine.Touch> touches = new List<UnityEngine.Touch>(); }

        static Engine()
        {
            GameServer = Environment.GetEnvironmentVariable("GAME_SERVER");
            DataPath = Environment.GetEnvironmentVariable("GAME_DATA");
            if (string.IsNullOrEmpty(DataPath))
                DataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "runner-game");
        }

        public static void AddScene(string name, Action builder)
        {
            if (!Scenes.ContainsKey(name)) SceneNames.Add(name);
            Scenes[name] = builder;
        }

        public static void Reset(string persistentDataPath, int seed)
        {
            foreach (var g in objects.ToArray()) if (!g.destroyed && g.tr.par == null) DestroyNow(g);
            foreach (var g in objects.ToArray()) DestroyNow(g);
            objects.Clear(); behaviours.Clear(); pendingDestroy.Clear(); pendingLevel = null;
            coroutines.Clear(); invokes.Clear(); inputQueue.Clear(); lastMouse = lastKey = lastTouch = -1;
            UnityEngine.Input.Begin(null, null, new List<KeyCode>(), new List<UnityEngine.Touch>());
            UnityEngine.Input.mouse = Vector3.zero;
            frameDraws = new List<GuiDraw>(); drawn = new List<GuiDraw>(); guiClick = null; overlapping.Clear();
            Time.frameCount = 0; Time.time = Time.deltaTime = Time.smoothDeltaTime = Time.unscaledDeltaTime = 0f;
            Time.timeScale = 1f;
            Application.loadedLevelName = ""; Application.loadedLevel = 0;
            Social.Reset();
            QuitRequested = false;
            DataPath = persistentDataPath;
            PlayerPrefs.Load();
            Resources.cache.Clear();
            UnityEngine.Random.seed = seed;
            Resetting?.Invoke();
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        public static void MouseDown(float x, float y) => Slot(ref lastMouse).down = new Vector2(x, y);
        public static void MouseUp(float x, float y) => Slot(ref lastMouse).up = new Vector2(x, y);
        public static void KeyDown(KeyCode key) => Slot(ref lastKey).keys.Add(key);
        public static void Touch(float x, float y, float dx, float dy, TouchPhase phase) =>
            Slot(ref lastTouch).touches.Add(new UnityEngine.Touch(new Vector2(x, y), new Vector2(dx, dy), phase));
        // Each kind of input takes the frame after the previous event of its kind, so a down and an up fall in two frames.
        static FrameInput Slot(ref int last)
        {
            last++;
            while (inputQueue.Count <= last) inputQueue.Add(new FrameInput());
            return inputQueue[last];
        }

        public static void MakePrefab(GameObject root)
        {
            root.tr.par?.kids.Remove(root.tr);
            root.tr.par = null;
            MarkPrefab(root);
            root.self = true;
        }
        static void MarkPrefab(GameObject g) { g.prefab = true; foreach (var k in g.tr.kids) MarkPrefab(k.go); }

        public static IEnumerable<GameObject> LiveObjects() => objects.Where(g => g.Live).ToList();

        public static Vector2 WorldToGui(Vector3 world)
        {
            Camera cam = Camera.main;
            if (cam == null) return new Vector2(world.x, world.y);
            Vector3 s = cam.WorldToScreenPoint(world);
            return new Vector2(s.x, Screen.height - s.y);
        }

        // ---- the frame ----
        static void Frame()
        {
            Time.frameCount++;
            // Every frame advances a fixed 1/60 second times timeScale, unlike Unity, whose
            // deltaTime follows the real time the frame took; unscaledDeltaTime is likewise a
            // fixed 1/60 here.
            Time.deltaTime = Time.smoothDeltaTime = Time.timeScale / 60f;
            Time.time += Time.deltaTime;
            Time.unscaledDeltaTime = 1f / 60f;

            FrameInput fi = new FrameInput();
            if (inputQueue.Count > 0) { fi = inputQueue[0]; inputQueue.RemoveAt(0); }
            lastMouse = Math.Max(-1, lastMouse - 1); lastKey = Math.Max(-1, lastKey - 1); lastTouch = Math.Max(-1, lastTouch - 1);
            UnityEngine.Input.Begin(fi.down, fi.up, fi.keys, fi.touches);
            guiClick = fi.up;

            bool any = true;
            while (any)
            {
                any = false;
                foreach (var mb in behaviours.ToArray())
                {
                    if (mb.started || !mb.awoken || mb.destroyed || !mb.enabled || !mb.go.activeInHierarchy) continue;
                    mb.started = any = true;
                    var m = FindMethod(mb.GetType(), "Start", 0);
                    if (m != null && Call(m, mb, null) is IEnumerator routine) StartCoroutine(mb, routine);
                }
            }

            foreach (var mb in behaviours.ToArray())
                if (mb.started && Runs(mb)) Message(mb, "Update");

            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
                if (c.lastFrame == Time.frameCount) continue;
                if (c.waitingFor is WWW www && !www.isDone) www.Wait();
                else if (c.waitingFor is Coroutine inner && !inner.done) continue;
                Advance(c);
            }
            coroutines.RemoveAll(c => c.done);

            foreach (var inv in invokes.ToArray())
            {
                if (inv.due > Time.time) continue;
                invokes.Remove(inv);
                if (inv.owner.destroyed) continue;
                var m = FindMethod(inv.owner.GetType(), inv.method, 0);
                if (m == null) Output("error: Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
                else Call(m, inv.owner, null);
            }

            // Trigger messages are sent after Update, coroutines and invokes, while Unity sends
            // them from its physics step before Update; no Rigidbody or isTrigger flag is needed
            // here, though Unity requires both.
            Triggers();

            frameDraws = new List<GuiDraw>();
            var guis = behaviours.Where(mb => mb.started && Runs(mb) && FindMethod(mb.GetType(), "OnGUI", 0) != null)
                                 .OrderBy(mb => mb.guiDepth).ToList();
            // Each drawing behaviour gets one OnGUI call per frame, whereas Unity calls OnGUI
            // several times per frame, once for each event such as layout and repaint.
            foreach (var mb in guis)
            {
                if (!Runs(mb)) continue;
                GUI.ResetState();
                Message(mb, "OnGUI");
                mb.guiDepth = GUI.depth;
            }
            guiClick = null;
            drawn = frameDraws;

            while (pendingDestroy.Count > 0)
            {
                var batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var o in batch) DestroyNow(o);
            }
            PlayerPrefs.Flush();
            if (pendingLevel != null)
            {
                string level = pendingLevel;
                pendingLevel = null;
                LoadNow(level);
            }
        }

        static bool Runs(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.go.activeInHierarchy;

        static void Triggers()
        {
            // Any two enabled colliders on different active objects whose world boxes intersect
            // count as touching, and only OnTriggerEnter is ever sent, never the OnTriggerStay or
            // OnTriggerExit that Unity also sends.
            var cols = new List<Collider>();
            foreach (var g in objects)
                if (g.activeInHierarchy)
                    foreach (var c in g.components) if (c is Collider col && col.enabled) cols.Add(col);
            var boxes = cols.ConvertAll(c => c.WorldBox());
            var now = new HashSet<(int, int)>();
            var enters = new List<(Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    if (ReferenceEquals(cols[i].go, cols[j].go) || !boxes[i].Intersects(boxes[j])) continue;
                    var key = (Math.Min(cols[i].id, cols[j].id), Math.Max(cols[i].id, cols[j].id));
                    now.Add(key);
                    if (!overlapping.Contains(key)) enters.Add((cols[i], cols[j]));
                }
            overlapping = now;
            foreach (var (a, b) in enters)
            {
                if (a.destroyed || b.destroyed) continue;
                SendTrigger(a.go, b);
                if (!a.destroyed && !b.destroyed) SendTrigger(b.go, a);
            }
        }

        static void SendTrigger(GameObject g, Collider other)
        {
            foreach (var c in g.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || !mb.awoken || mb.destroyed) continue;
                var m = FindMethod(mb.GetType(), "OnTriggerEnter", 1);
                if (m != null) Call(m, mb, new object[] { other });
            }
        }

        static void LoadNow(string name)
        {
            if (!Scenes.TryGetValue(name, out Action builder))
            {
                Output("error: Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (var g in objects.ToArray())
                if (g.Live && g.tr.par == null && !g.keep) DestroyNow(g);
            Application.loadedLevelName = name;
            Application.loadedLevel = SceneNames.IndexOf(name);
            Output("scene " + name);
            builder();
            object[] args = { Application.loadedLevel };
            foreach (var mb in behaviours.ToArray())
            {
                if (mb.destroyed || !mb.awoken || !mb.go.Live) continue;
                var m = FindMethod(mb.GetType(), "OnLevelWasLoaded", 1);
                if (m != null) Call(m, mb, args);
            }
        }

        // ---- objects ----
        internal static void Activate(GameObject g)
        {
            if (g != null && g.activeInHierarchy) AwakeTree(g);
        }
        static void AwakeTree(GameObject g)
        {
            if (!g.self || g.destroyed) return;
            foreach (var c in g.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed) Awaken(mb);
                if (!g.activeInHierarchy) return;
            }
            foreach (var k in g.tr.kids.ToArray()) AwakeTree(k.go);
        }
        internal static void Awaken(MonoBehaviour mb)
        {
            if (mb.awoken) return;
            mb.awoken = true;
            Message(mb, "Awake");
        }

        internal static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed) return;
            if (o is GameObject g)
            {
                var all = new List<GameObject>();
                CollectTree(g, all);
                foreach (var x in all)
                    foreach (var c in x.components.ToArray())
                        if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Message(mb, "OnDestroy");
                foreach (var x in all)
                {
                    x.destroyed = true;
                    foreach (var c in x.components) c.destroyed = true;
                }
                g.tr.par?.kids.Remove(g.tr);
                objects.RemoveAll(x => x.destroyed);
                behaviours.RemoveAll(x => x.destroyed);
            }
            else if (o is Component c)
            {
                if (c is Transform) { Output("error: Can't destroy Transform component of '" + c.name + "'."); return; }
                if (c is MonoBehaviour mb && mb.awoken) Message(mb, "OnDestroy");
                c.destroyed = true;
                c.go.components.Remove(c);
                if (c is MonoBehaviour mb2) behaviours.Remove(mb2);
            }
            else o.destroyed = true;
        }
        static void CollectTree(GameObject g, List<GameObject> all)
        {
            all.Add(g);
            foreach (var k in g.tr.kids) CollectTree(k.go, all);
        }

        internal static List<Object> FindObjects(Type type)
        {
            var r = new List<Object>();
            foreach (var g in objects)
            {
                if (!g.Live) continue;
                if (type.IsInstanceOfType(g)) r.Add(g);
                foreach (var c in g.components) if (type.IsInstanceOfType(c)) r.Add(c);
            }
            return r;
        }

        internal static Object Instantiate(Object original, Vector3? pos, Quaternion? rot)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.go;
            if (src == null) return original.CloneAsset();
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyTree(src, null, map);
            root.tr.localPosition = pos ?? src.tr.position;
            root.tr.localRotation = rot ?? src.tr.rotation;
            foreach (var kv in map.ToList())
                if (kv.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)kv.Value, map);
            Activate(root);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name) { self = src.self };
            map[src] = g;
            map[src.tr] = g.tr;
            if (parent != null) g.tr.SetParentRaw(parent);
            g.tr.localPosition = src.tr.localPosition;
            g.tr.localRotation = src.tr.localRotation;
            g.tr.localScale = src.tr.localScale;
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(n);
                map[c] = n;
            }
            foreach (var k in src.tr.kids) CopyTree(k.go, g.tr, map);
            return g;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            Assembly engine = typeof(Object).Assembly;
            for (Type t = src.GetType(); t != typeof(Component); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour)) continue;
                bool own = t.Assembly == engine;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!own && (f.IsInitOnly || !(f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute)) || f.IsDefined(typeof(SerializeField))) || Unserialized(f.FieldType)))
                        continue;
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            }
            dst.AfterCopy();
        }

        static bool Unserialized(Type t) =>
            typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsPointer ||
            (t.IsGenericType && !t.IsValueType && t.GetGenericTypeDefinition() != typeof(List<>));

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out Object c) ? c : v;
            if (v is Array a && a.Rank == 1)
            {
                var n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), map), i);
                return n;
            }
            if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(v.GetType());
                foreach (var x in l) n.Add(Remap(x, map));
                return n;
            }
            return v;
        }

        // ---- messages, coroutines ----
        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            if (methods.TryGetValue((type, name, argc), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var x in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length == argc) { m = x; break; }
            methods[(type, name, argc)] = m;
            return m;
        }

        internal static void Message(MonoBehaviour mb, string name)
        {
            var m = FindMethod(mb.GetType(), name, 0);
            if (m != null) Call(m, mb, null);
        }

        internal static object Call(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
            catch (ArgumentException e) { Report(e); }
            return null;
        }

        // Like Unity's console: the exception and the frame of the script that threw it.
        internal static void Report(Exception e) =>
            Output("exception: " + e.GetType().Name + ": " + e.Message + " " + (e.StackTrace ?? "").Split('\n')[0].Trim());

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (!mb.go.activeInHierarchy)
            {
                Output("error: Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = mb, routine = routine, done = routine == null };
            if (c.done) return c;
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            c.lastFrame = Time.frameCount;
            try
            {
                if (c.routine.MoveNext()) c.waitingFor = c.routine.Current;
                else c.done = true;
            }
            catch (Exception e) { c.done = true; Report(e); }
        }
    }
}

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float smoothDeltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    public enum TouchPhase { Began = 0, Moved = 1, Ended = 3 }

    public struct Touch
    {
        internal Touch(Vector2 position, Vector2 deltaPosition, TouchPhase phase)
        {
            this.position = position; this.deltaPosition = deltaPosition; this.phase = phase;
        }
        public Vector2 position { get; }
        public Vector2 deltaPosition { get; }
        public TouchPhase phase { get; }
    }

    public enum KeyCode
    {
        Return = 13, Escape = 27, N = 110, Y = 121
    }

    public static class Input
    {
        internal static bool down, up;
        internal static Vector3 mouse;
        static List<KeyCode> keys = new List<KeyCode>();
        static Touch[] touchList = new Touch[0];

        internal static void Begin(Vector2? d, Vector2? u, List<KeyCode> k, List<Touch> t)
        {
            down = d != null; up = u != null;
            if (down) { mouse = new Vector3(d.Value.x, Screen.height - d.Value.y, 0); }
            if (up) { mouse = new Vector3(u.Value.x, Screen.height - u.Value.y, 0); }
            keys = k;
            touchList = t.ToArray();
        }

        public static Vector3 mousePosition => mouse;
        /// <summary>
        /// Only button 0 is ever reported, unlike Unity, which also reports the right and middle
        /// buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        /// <summary>
        /// GetKey is true only in the frame a key was queued, the same as GetKeyDown, whereas
        /// Unity's GetKey stays true for as long as the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static int touchCount => touchList.Length;
        public static Touch[] touches => (Touch[])touchList.Clone();
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is always 480 by 800 here, while Unity reports the real size of the display
        /// or window.
        /// </summary>
        public static int width => 480;
        public static int height => 800;
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; } = "";
        public static int loadedLevel { get; internal set; }
        /// <summary>
        /// Setting targetFrameRate has no effect here, since frames advance only when the host
        /// calls Step.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;
        public static string persistentDataPath => Directory.CreateDirectory(StandIn.Engine.DataPath).FullName;
        /// <summary>
        /// Reachability here depends only on whether the GAME_SERVER environment variable is set,
        /// not on the real network state as in Unity.
        /// </summary>
        public static NetworkReachability internetReachability =>
            string.IsNullOrEmpty(StandIn.Engine.GameServer) ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
        public static void LoadLevel(string name) => StandIn.Engine.pendingLevel = name;
        public static void Quit() => StandIn.Engine.QuitRequested = true;
        /// <summary>
        /// The URL is only written to Output, whereas Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) => StandIn.Engine.Output("OpenURL: " + url);
    }
}
