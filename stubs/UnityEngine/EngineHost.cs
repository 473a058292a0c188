// Stand-in for the Unity 4 engine: the host's handle on the simulated engine. It steps frames
// (Start, FixedUpdate, Update, coroutines, Invoke timers, OnGUI, then the frame's Destroys), builds
// scenes through the builders the host registers, and sets the device's memory and screen size.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float frameTime = 0.02f;
        public static int frame;
        public static bool echoLogs = true;
        public static List<string> logs = new List<string>();

        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<InvokeEntry> invokes = new List<InvokeEntry>();
        internal static List<Object> toDestroy = new List<Object>();
        internal static string pendingLevel;
        internal static AsyncOperation pendingLoad;
        internal static bool loading;
        static Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();

        internal class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public float repeat;
        }

        public static void RegisterScene(string name, Action build) { s_Scenes[name] = build; }
        public static void SetMemorySize(int megabytes) { SystemInfo.s_Memory = megabytes; }
        public static void SetScreen(int width, int height) { Screen.s_Width = width; Screen.s_Height = height; }

        // Loads a scene now, as the engine does at the end of a frame.
        public static void LoadScene(string name)
        {
            Application.LoadLevel(name);
            LoadPending();
        }

        public static void StepSeconds(float seconds) { Step((int)Math.Round(seconds / frameTime)); }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) StepFrame();
        }

        static void StepFrame()
        {
            frame++;
            foreach (Component c in Scripts()) if (!c.m_Started && Live(c)) { c.m_Started = true; Start(c); }
            foreach (string message in new[] { "FixedUpdate", "Update" })
                foreach (Component c in Scripts()) if (c.m_Started && Live(c)) Call(c, message);
            foreach (Coroutine co in coroutines.ToArray()) if (!co.done) Resume(co);
            coroutines.RemoveAll(co => co.done);
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (e.due > Time.time + 1e-4 || !invokes.Contains(e)) continue;
                if (e.repeat > 0) e.due += e.repeat; else invokes.Remove(e);
                if (e.owner.gameObject.IsLive) Call(e.owner, e.method);
            }
            invokes.RemoveAll(e => e.owner == null);
            foreach (Component c in Scripts()) if (c.m_Started && Live(c)) Call(c, "OnGUI");
            foreach (Object o in toDestroy.ToArray()) Object.DestroyImmediate(o, false);
            toDestroy.Clear();
            LoadPending();
        }

        static void LoadPending()
        {
            if (pendingLevel == null) return;
            string name = pendingLevel;
            AsyncOperation op = pendingLoad;
            pendingLevel = null;
            foreach (GameObject root in roots.ToArray()) root.DestroyTree();
            coroutines.Clear();
            invokes.Clear();
            Application.s_LoadedLevel = name;
            Action build;
            if (!s_Scenes.TryGetValue(name, out build))
                Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
            else
            {
                // Every object of the scene exists before the first Awake.
                loading = true;
                try { build(); } finally { loading = false; }
                foreach (GameObject root in roots.ToArray()) Activate(root);
            }
            op.m_Done = true;
        }

        static void Start(Component c)
        {
            MethodInfo m = FindMethod(c.GetType(), "Start", false);
            if (m == null) return;
            IEnumerator routine = Invoke(c, m, null) as IEnumerator;
            if (routine != null) StartCoroutine(routine, (MonoBehaviour)c);
        }

        static bool Live(Component c) { return !c.m_Destroyed && c.m_Enabled && c.m_GameObject.IsLive; }

        // Every script of the scene, in hierarchy order.
        static List<Component> Scripts()
        {
            List<Component> list = new List<Component>();
            foreach (GameObject root in roots.ToArray()) Collect(root, list);
            return list;
        }

        static void Collect(GameObject go, List<Component> list)
        {
            if (go.m_Destroyed || !go.m_ActiveSelf) return;
            foreach (Component c in go.m_Components) if (c is MonoBehaviour && c.m_Awoken) list.Add(c);
            foreach (Transform child in go.transform.m_Children) Collect(child.gameObject, list);
        }

        // Awake then OnEnable run when a script first becomes active in the scene.
        internal static void Activate(GameObject go)
        {
            if (loading || !go.IsLive) return;
            foreach (Component c in go.m_Components.ToArray()) if (!c.m_Awoken && go.IsLive) Wake(c);
            foreach (Transform child in go.transform.m_Children.ToArray()) Activate(child.gameObject);
        }

        internal static void Wake(Component c)
        {
            c.m_Awoken = true;
            if (!(c is MonoBehaviour)) return;
            Call(c, "Awake");
            if (c.m_Enabled && !c.m_Destroyed) Call(c, "OnEnable");
        }

        internal static Coroutine StartCoroutine(IEnumerator routine, MonoBehaviour owner)
        {
            Coroutine co = new Coroutine { routine = routine, owner = owner };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Resume(Coroutine co)
        {
            if (co.owner != null && !co.owner.gameObject.IsLive) { co.done = true; return; }
            object w = co.waitFor;
            if (w is WWW && !((WWW)w).isDone) return;
            if (w is AsyncOperation && !((AsyncOperation)w).isDone) return;
            if (w is Coroutine && !((Coroutine)w).done) return;
            if (w is WaitForSeconds && Time.time + 1e-4 < co.resumeTime) return;
            if (co.yieldFrame >= frame) return;
            Advance(co);
        }

        static void Advance(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { LogException(e); more = false; }
            if (!more) { co.done = true; return; }
            object w = co.routine.Current;
            co.yieldFrame = frame;
            if (w is IEnumerator) w = StartCoroutine((IEnumerator)w, co.owner);
            if (w is WaitForSeconds) co.resumeTime = Time.time + ((WaitForSeconds)w).m_Seconds;
            co.waitFor = w;
        }

        static Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();

        // Finds a method of that name whatever its visibility; with an argument a one-parameter
        // overload is preferred.
        internal static MethodInfo FindMethod(Type type, string name, bool withArgument)
        {
            string key = type.FullName + "." + name + withArgument;
            MethodInfo found;
            if (s_Methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    int n = m.GetParameters().Length;
                    if (m.Name != name || n > 1) continue;
                    if (found == null || (n == 1) == withArgument) found = m;
                }
            }
            s_Methods[key] = found;
            return found;
        }

        internal static void Call(Component c, string name)
        {
            MethodInfo m = FindMethod(c.GetType(), name, false);
            if (m != null && m.GetParameters().Length == 0) Invoke(c, m, null);
        }

        // An exception in a script is logged and the frame goes on, as in the engine.
        internal static object Invoke(Component c, MethodInfo m, object[] args)
        {
            try { return m.Invoke(c, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException); return null; }
        }

        static void LogException(Exception e) { Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }

        // Ends the scene and clears the clock, settings and log (between tests).
        public static void Reset()
        {
            foreach (GameObject root in roots.ToArray()) root.DestroyTree();
            roots.Clear();
            coroutines.Clear();
            invokes.Clear();
            toDestroy.Clear();
            pendingLevel = null;
            Application.s_LoadedLevel = "";
            PlayerPrefs.DeleteAll();
            frame = 0;
            lock (logs) logs.Clear();
        }
    }
}
