// Stand-in for the Unity 4 engine: application, screen, device, settings, time, log, the
// immediate-mode GUI (which draws nothing), animation and physics components holding their values.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        internal static string s_LoadedLevel = "";

        public static string loadedLevelName { get { return s_LoadedLevel; } }

        // The scene ends and the named one is built at the end of the frame.
        public static void LoadLevel(string name) { LoadLevelAsync(name); }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            EngineHost.pendingLevel = name;
            EngineHost.pendingLoad = new AsyncOperation();
            return EngineHost.pendingLoad;
        }

        public static string streamingAssetsPath { get { return Folder("STREAMING_ASSETS_PATH", "Assets/StreamingAssets"); } }
        public static string persistentDataPath { get { return Folder("PERSISTENT_DATA_PATH", "Assets/Documents"); } }

        // The folders of this repository unless an environment variable names others.
        static string Folder(string variable, string relative)
        {
            string path = Environment.GetEnvironmentVariable(variable);
            if (!string.IsNullOrEmpty(path)) return path;
            for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                if (Directory.Exists(Path.Combine(d.FullName, relative))) return Path.Combine(d.FullName, relative);
            return Path.GetFullPath(relative);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed starting sizes the host may change, where Unity reports the real screen or window
        /// size.
        /// </summary>
        internal static int s_Width = 1280;
        internal static int s_Height = 800;
        public static int width { get { return s_Width; } }
        public static int height { get { return s_Height; } }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Memory the .NET garbage collector may use, in megabytes, where Unity reports the
        /// device's physical memory.
        /// </summary>
        internal static int s_Memory = (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
        public static int systemMemorySize { get { return s_Memory; } }
    }

    // Kept in memory.
    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> s_Values = new Dictionary<string, object>();

        public static string GetString(string key, string defaultValue = "")
        {
            object v;
            return s_Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object v;
            return s_Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static void SetString(string key, string value) { s_Values[key] = value; }
        public static void SetInt(string key, int value) { s_Values[key] = value; }
        public static void DeleteAll() { s_Values.Clear(); }
    }

    // A simulated clock at a fixed step.
    public static class Time
    {
        public static float time { get { return (float)(EngineHost.frame * (double)EngineHost.frameTime); } }
        public static float deltaTime { get { return EngineHost.frameTime; } }
    }

    public static class Debug
    {
        static void Write(string level, object message)
        {
            string line = level + ": " + message;
            lock (EngineHost.logs) EngineHost.logs.Add(line);
            if (EngineHost.echoLogs) Console.WriteLine(line);
        }

        public static void Log(object message) { Write("Log", message); }
        public static void LogWarning(object message) { Write("Warning", message); }
        public static void LogError(object message) { Write("Error", message); }
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        public static void DrawTexture(Rect position, Texture image) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
    }

    public class Animator : Behaviour
    {
        Dictionary<string, object> m_Params = new Dictionary<string, object>();

        /// <summary>
        /// Parameters are only stored; no state machine runs, so setting them changes no animation
        /// state as it would in Unity.
        /// </summary>
        public void SetBool(string name, bool value) { m_Params[name] = value; }
        public void SetInteger(string name, int value) { m_Params[name] = value; }
        public bool GetBool(string name) { object v; return m_Params.TryGetValue(name, out v) && (bool)v; }
        public int GetInteger(string name) { object v; return m_Params.TryGetValue(name, out v) ? (int)v : 0; }
    }

    public class AnimationState
    {
        public string name;
        // Clips are blank; the host sets their lengths (1 s by default).
        public float length = 1f;
    }

    public class Animation : Behaviour
    {
        Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();

        // The clip last started by CrossFade.
        public string playing;

        public AnimationState this[string name]
        {
            // Unity gives null for a clip the component lacks; here any name makes a blank state
            // on first use.
            get
            {
                AnimationState s;
                if (!m_States.TryGetValue(name, out s)) m_States[name] = s = new AnimationState { name = name };
                return s;
            }
        }

        public void CrossFade(string animation) { CrossFade(animation, 0.3f); }
        /// <summary>
        /// The fade length is ignored and nothing blends; only the clip name is recorded.
        /// </summary>
        public void CrossFade(string animation, float fadeLength) { playing = this[animation].name; }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
    }

    public class Collider : Component
    {
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    // What a collision message carries: the object hit and the speed of the hit (the host fills it).
    public class Collision
    {
        public GameObject gameObject;
        public Vector3 relativeVelocity;
    }
}
