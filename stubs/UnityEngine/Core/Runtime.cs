// Stand-in for Unity's runtime services: Time (simulated, fixed 1/60 s frames), Input (set by the host),
// Screen, Application, Debug, Cursor, PlayerPrefs (one JSON file) and JsonUtility (System.Text.Json).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup => unscaledTime;
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            // Each frame advances by the fixed PlayerLoop.FrameTime of 1/60 s, whatever real time
            // passed, unlike Unity, which measures the time that actually elapsed.
            unscaledDeltaTime = PlayerLoop.FrameTime;
            deltaTime = unscaledDeltaTime * timeScale;
            time += deltaTime;
            unscaledTime += unscaledDeltaTime;
            frameCount++;
        }

        internal static void Reset() { timeScale = 1f; deltaTime = unscaledDeltaTime = time = unscaledTime = 0f; frameCount = 0; }
    }

    public static class Input
    {
        static readonly bool[] _held = new bool[3], _wasHeld = new bool[3], _down = new bool[3];
        static float _pendingScroll;
        public static Vector3 mousePosition { get; private set; }
        public static Vector2 mouseScrollDelta { get; private set; }
        public static bool GetMouseButton(int button) => _held[button];
        public static bool GetMouseButtonDown(int button) => _down[button];

        // Host side: the Player and the tests move the mouse and press its buttons.
        public static void SetMousePosition(Vector3 screenPosition) => mousePosition = screenPosition;
        public static void SetMouseButton(int button, bool held) => _held[button] = held;
        public static void Scroll(float delta) => _pendingScroll += delta;

        internal static void NextFrame()
        {
            for (int i = 0; i < 3; i++) { _down[i] = _held[i] && !_wasHeld[i]; _wasHeld[i] = _held[i]; }
            mouseScrollDelta = new Vector2(0, _pendingScroll);
            _pendingScroll = 0;
        }

        internal static void Reset()
        {
            Array.Clear(_held); Array.Clear(_wasHeld); Array.Clear(_down);
            _pendingScroll = 0; mouseScrollDelta = Vector2.zero; mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Screen size is fixed at 1920 by 1080 in this stub, unlike Unity, which reports the
        /// current window or screen size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Application
    {
        internal static bool _quitRequested, _quitSent;
        public static bool isPlaying => true;
        /// <summary>
        /// Quit only sets a flag that the frame loop acts on at the end of the frame, whereas
        /// Unity's Quit closes the player.
        /// </summary>
        public static void Quit() => _quitRequested = true;
        public static string persistentDataPath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("UNITY_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "unity-game");
                return dir;
            }
        }
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void Log(LogType type, string text, string stack)
        {
            Console.Out.WriteLine(text);
            logMessageReceived?.Invoke(text, stack, type);
        }
    }

    public static class Debug
    {
        public static void Log(object message, Object context = null) => Application.Log(LogType.Log, $"{message}", "");
        /// <summary>
        /// The context argument is ignored and the text gets a "Warning: " prefix, whereas Unity
        /// logs the message as given and links it to the context object.
        /// </summary>
        public static void LogWarning(object message, Object context = null) => Application.Log(LogType.Warning, $"Warning: {message}", "");
        public static void LogError(object message, Object context = null) => Application.Log(LogType.Error, $"Error: {message}", "");
        public static void LogException(Exception exception, Object context = null) =>
            Application.Log(LogType.Exception, $"Exception: {exception.GetType().Name}: {exception.Message}", exception.StackTrace ?? "");
    }

    public static class Cursor
    {
        internal static Texture2D current;
        internal static Vector2 hotspot;
        /// <summary>
        /// SetCursor only stores the texture and hotspot and ignores the cursor mode, which Unity
        /// uses to choose hardware or software drawing.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { current = texture; Cursor.hotspot = hotspot; }
    }

    /// <summary>Strings kept in one JSON file under persistentDataPath; written on Save.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> _values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, string> Values => _values ??= File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
            : new Dictionary<string, string>();
        internal static void Reload() => _values = null;

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) => Values[key] = value;
        public static void DeleteKey(string key) => Values.Remove(key);
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }

    /// <summary>System.Text.Json over the fields Unity serializes: public ones and [SerializeField] ones.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { UnityFields } },
        };

        static void UnityFields(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            info.Properties.Clear();
            foreach (var f in Serializer.Fields(info.Type))
            {
                var p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                p.Get = f.GetValue;
                p.Set = f.SetValue;
                info.Properties.Add(p);
            }
        }

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), Options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, Options);
    }
}
