// Stand-in for Unity's static engine services: Debug, Application, Input, Screen, SleepTimeout, Resources, ScreenCapture.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public sealed class Debug
    {
        static string Text(object message) => message?.ToString() ?? "Null";
        static string Stack() => new System.Diagnostics.StackTrace(2, true).ToString();
        public static void Log(object message) => Application.Log(Text(message), "", LogType.Log);
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Application.Log(Text(message), "", LogType.Warning);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        /// <summary>
        /// Only LogError builds a stack trace; Log and LogWarning pass an empty one, though Unity
        /// by default traces these too.
        /// </summary>
        public static void LogError(object message) => Application.Log(Text(message), Stack(), LogType.Error);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => PlayerLoop.Report(exception);
    }

    public sealed class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        /// <summary>Writes the line to the console, as a player log would, and hands it to logMessageReceived.</summary>
        internal static void Log(string condition, string stackTrace, LogType type)
        {
            Console.WriteLine(condition);
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        /// <summary>
        /// Fixed in this stub; Unity reports the real platform and whether it runs in the Editor.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool isEditor => false;
        public static bool isMobilePlatform => false;
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static string identifier => "com.example.partygame";
        public static string version => "1.0";

        static string dataPath;
        /// <summary>Save folder; settable by the host, created on first read. Default: ~/.partygame-data.</summary>
        public static string persistentDataPath
        {
            get
            {
                var path = dataPath ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".partygame-data");
                Directory.CreateDirectory(path);
                return path;
            }
            // Unity's persistentDataPath is read-only; this stub lets the host set it.
            set => dataPath = value;
        }

        /// <summary>Every address passed to OpenURL, for the host and tests.</summary>
        public static readonly List<string> openedURLs = new List<string>();
        /// <summary>
        /// The address is only recorded and printed; Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { openedURLs.Add(url); Console.WriteLine("OpenURL: " + url); }

        internal static void Reset() { openedURLs.Clear(); logMessageReceived = null; }
    }

    public sealed class Input
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly HashSet<string> buttons = new HashSet<string>();
        internal static bool mouseHeld;

        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition { get; set; }
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        /// <summary>
        /// Keys from PressKey read as held for one frame only; Unity's GetKey stays true while the
        /// key is down.
        /// </summary>
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetButtonDown(string buttonName) => buttons.Contains(buttonName);
        public static bool GetButton(string buttonName) => buttons.Contains(buttonName);
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;

        /// <summary>Host: the key reads as pressed (GetKeyDown/GetKey) during the next RunFrame only.</summary>
        public static void PressKey(KeyCode key) => keys.Add(key);
        /// <summary>Host: the virtual button reads as pressed (GetButtonDown) during the next RunFrame only.</summary>
        public static void PressButton(string buttonName) => buttons.Add(buttonName);

        internal static void EndFrame() { keys.Clear(); buttons.Clear(); }
        internal static void Reset() { EndFrame(); mouseHeld = false; mousePosition = default; multiTouchEnabled = true; }
    }

    public sealed class Screen
    {
        /// <summary>
        /// Fixed portrait size; Unity gives the current screen size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public sealed class Resources
    {
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        /// <summary>Host: Load(path) of a GameObject returns this prefab. Registered root prefabs survive scene loads, as assets do.</summary>
        public static void RegisterPrefab(string path, GameObject prefab) => prefabs[path] = prefab;
        internal static bool IsPrefab(GameObject g) { foreach (var p in prefabs.Values) if (ReferenceEquals(p, g)) return true; return false; }
        internal static void Reset() { prefabs.Clear(); cache.Clear(); }

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance)
        {
            var type = systemTypeInstance;
            if (type.IsAssignableFrom(typeof(GameObject)) && prefabs.TryGetValue(path, out var prefab) && prefab) return prefab;
            string key = type.FullName + ":" + path;
            if (cache.TryGetValue(key, out var cached)) return cached;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string name = Path.GetFileName(path);
            Object found = null;
            if (type.IsAssignableFrom(typeof(TextAsset)))
                foreach (var ext in new[] { ".json", ".txt", ".bytes" })
                    if (found == null && File.Exists(file + ext)) found = new TextAsset(File.ReadAllText(file + ext)) { name = name };
            if (found == null && type.IsAssignableFrom(typeof(Sprite)) && File.Exists(file + ".png")) found = new Sprite { name = name };
            if (found != null) cache[key] = found;
            return found;
        }

        public static T GetBuiltinResource<T>(string path) where T : Object
        {
            string key = "builtin:" + typeof(T).FullName + ":" + path;
            if (!cache.TryGetValue(key, out var o)) cache[key] = o = (T)Activator.CreateInstance(typeof(T), true);
            o.name = path;
            return (T)o;
        }
    }

    public static class ScreenCapture
    {
        // A 1x1 white RGB PNG.
        static readonly byte[] blankPng = {
            0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0x00, 0x00, 0x00, 0x0D, 0x49, 0x48, 0x44, 0x52, 0x00, 0x00, 0x00, 0x01,
            0x00, 0x00, 0x00, 0x01, 0x08, 0x02, 0x00, 0x00, 0x00, 0x90, 0x77, 0x53, 0xDE, 0x00, 0x00, 0x00, 0x0C, 0x49, 0x44, 0x41,
            0x54, 0x78, 0x9C, 0x63, 0xF8, 0xFF, 0xFF, 0x3F, 0x00, 0x05, 0xFE, 0x02, 0xFE, 0x0D, 0xEF, 0x46, 0xB8, 0x00, 0x00, 0x00,
            0x00, 0x49, 0x45, 0x4E, 0x44, 0xAE, 0x42, 0x60, 0x82 };

        public static void CaptureScreenshot(string filename) => CaptureScreenshot(filename, 1);
        /// <summary>
        /// superSize is ignored and the fixed image is written at once; Unity writes the rendered
        /// frame after the frame ends.
        /// </summary>
        public static void CaptureScreenshot(string filename, int superSize)
        {
            string full = Path.GetFullPath(filename);
            Directory.CreateDirectory(Path.GetDirectoryName(full));
            File.WriteAllBytes(full, blankPng);
        }
    }
}
