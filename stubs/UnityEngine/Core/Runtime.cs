// Stands in for UnityEngine.Time, Application, Screen, Input and Debug.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float time, deltaTime, unscaledTime, unscaledDeltaTime, timeSinceLevelLoad;
        public static float fixedDeltaTime = 0.02f, timeScale = 1;
        public static int frameCount;
        internal static float fixedAccum;
        /// <summary>
        /// This stays fixed within a frame because it mirrors unscaledTime, unlike Unity, where it
        /// reads the real clock at each call.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = timeSinceLevelLoad = fixedAccum = 0; fixedDeltaTime = 0.02f; timeScale = 1; frameCount = 0; }
    }

    public static class Application
    {
        static string prefsDir;
        internal static string PrefsDir => prefsDir ??= Environment.GetEnvironmentVariable("UNITY_PREFS_DIR") is string d && d != "" ? d : Directory.GetCurrentDirectory();
        public static string persistentDataPath { get { var p = Path.Combine(PrefsDir, "persistent"); Directory.CreateDirectory(p); return p; } }
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        public static int targetFrameRate = -1;
        public static bool runInBackground;
        /// <summary>
        /// The URL is only printed here, unlike Unity, which hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("[OpenURL] " + url);
        public static void Quit()
        {
            Engine.SendToAll("OnApplicationQuit");
            PlayerPrefs.Save();
            Engine.QuitRequested = true;
        }
    }

    public static class Screen
    {
        public static int width = 1280, height = 800;
        public static bool fullScreen;
        /// <summary>
        /// The new size applies at once here, unlike Unity, which switches resolution when the
        /// current frame finishes.
        /// </summary>
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), prevKeys = new HashSet<KeyCode>();
        static readonly HashSet<string> buttons = new HashSet<string>(), prevButtons = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly bool[] mouse = new bool[3], prevMouse = new bool[3];
        public static Vector3 mousePosition;

        // Host side: state that holds until changed.
        public static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }
        public static void SetButton(string name, bool down) { if (down) buttons.Add(name); else buttons.Remove(name); }
        public static void SetAxis(string name, float value) => axes[name] = value;
        public static void SetMouseButton(int button, bool down) => mouse[button] = down;
        internal static void EndFrame() { prevKeys.Clear(); prevKeys.UnionWith(keys); prevButtons.Clear(); prevButtons.UnionWith(buttons); mouse.CopyTo(prevMouse, 0); }
        internal static void Clear() { keys.Clear(); prevKeys.Clear(); buttons.Clear(); prevButtons.Clear(); axes.Clear(); Array.Clear(mouse); Array.Clear(prevMouse); mousePosition = default; }

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !prevKeys.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !keys.Contains(key) && prevKeys.Contains(key);
        public static bool GetButtonDown(string name) => buttons.Contains(name) && !prevButtons.Contains(name);
        public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0;
        public static bool GetMouseButtonDown(int b) => mouse[b] && !prevMouse[b];
        public static bool GetMouseButtonUp(int b) => !mouse[b] && prevMouse[b];
    }

    public static class Debug
    {
        // Where log lines go (null: nowhere).
        public static TextWriter Writer = Console.Error;
        public static void Log(object message) => Writer?.WriteLine(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Log("Warning: " + message);
        public static void LogError(object message) => Log("Error: " + message);
        public static void LogException(Exception e) => Log("Exception: " + e);
        /// <summary>
        /// Both draw methods have empty bodies here, unlike Unity, which draws the line in the
        /// Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0) { }
    }
}
