// Stand-in for Unity's static services (UnityEngine core module): Application, Screen, Display,
// Input (its state is set by the host each frame), Time, Debug, PlayerPrefs, SystemInfo,
// Resources, and the attributes and enums the scripts use.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Application
    {
        static readonly List<string> s_urls = new List<string>();

        public static string dataPath { get; internal set; } = "";
        public static string persistentDataPath { get; internal set; } = "";
        /// <summary>
        /// Always LinuxPlayer in this stub, whatever the host runs on, whereas Unity reports the
        /// platform the player is actually running on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        /// <summary>The URLs opened so far (mail and file viewers are the host's).</summary>
        public static IReadOnlyList<string> OpenedUrls => s_urls;

        /// <summary>
        /// Only records the URL and logs it, unlike Unity, which hands the URL to the operating
        /// system to open.
        /// </summary>
        public static void OpenURL(string url)
        {
            s_urls.Add(url);
            Debug.Log("OpenURL: " + url);
        }

        internal static void ResetUrls() => s_urls.Clear();
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5
    }

    public sealed class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

        /// <summary>
        /// The fullscreen argument is ignored here, and width and height change only through this
        /// call, whereas Unity applies fullscreen and reports the real window size.
        /// </summary>
        public static void SetResolution(int w, int h, bool fullscreen)
        {
            width = w;
            height = h;
        }
    }

    public class Display
    {
        /// <summary>
        /// Always exactly one display, which always reports active, unlike Unity, which lists the
        /// connected displays.
        /// </summary>
        public static Display[] displays { get; } = { new Display() };
        public bool active => true;
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
    }

    /// <summary>
    /// The input of the current frame. The host sets the held state (mouse position, buttons,
    /// keys, wheel, gyroscope); each frame derives what went down and up since the last one.
    /// </summary>
    public class Input
    {
        static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_prev = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_up = new HashSet<KeyCode>();
        static float s_pendingScroll;
        static float s_scroll;
        static Vector3 s_mouse;
        static Vector3 s_lastMouse;
        static Vector3 s_mouseDelta;

        public static Vector3 mousePosition => s_mouse;
        public static Gyroscope gyro { get; } = new Gyroscope();

        public static bool GetKey(KeyCode key) => s_held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_up.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        /// <summary>
        /// Unknown axis names give 0 in this stub, including keyboard axes such as Horizontal,
        /// unlike Unity, which throws an ArgumentException for an axis not set up in the Input
        /// Manager.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Mouse ScrollWheel": return s_scroll;
                case "Mouse X": return s_mouseDelta.x * 0.1f;
                case "Mouse Y": return s_mouseDelta.y * 0.1f;
                default: return 0f;
            }
        }

        // ---- host side ----

        public static void SetMousePosition(float x, float y) => s_mouse = new Vector3(x, y, 0);

        public static void SetKey(KeyCode key, bool held)
        {
            if (held) s_held.Add(key);
            else s_held.Remove(key);
        }

        public static void SetMouseButton(int button, bool held) => SetKey(KeyCode.Mouse0 + button, held);

        /// <summary>Scroll wheel delta for the next frame only.</summary>
        public static void Scroll(float delta) => s_pendingScroll += delta;

        internal static void BeginFrame()
        {
            s_down.Clear();
            s_up.Clear();
            foreach (var k in s_held) if (!s_prev.Contains(k)) s_down.Add(k);
            foreach (var k in s_prev) if (!s_held.Contains(k)) s_up.Add(k);
            s_prev.Clear();
            s_prev.UnionWith(s_held);
            s_scroll = s_pendingScroll;
            s_pendingScroll = 0f;
            s_mouseDelta = s_mouse - s_lastMouse;
            s_lastMouse = s_mouse;
        }

        internal static void Reset()
        {
            s_held.Clear();
            s_prev.Clear();
            s_down.Clear();
            s_up.Clear();
            s_scroll = s_pendingScroll = 0f;
            s_mouse = s_lastMouse = s_mouseDelta = Vector3.zero;
            gyro.enabled = false;
        }
    }

    public class Time
    {
        /// <summary>The fixed duration of a frame, in seconds.</summary>
        public const float FrameDuration = 1f / 30f;

        /// <summary>
        /// A fixed 1/30 second every frame, so time grows by exactly that on each Advance, whereas
        /// Unity measures the real time between frames.
        /// </summary>
        public static float deltaTime => FrameDuration;
        public static float time { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            time += deltaTime;
        }

        internal static void Reset()
        {
            frameCount = 0;
            time = 0f;
        }
    }

    public class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message);
        /// <summary>
        /// The context object is ignored in every overload here, whereas Unity uses it to link the
        /// message to that object in the editor.
        /// </summary>
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);

        static void Write(LogType type, object message)
        {
            string text = message?.ToString() ?? "Null";
            switch (type)
            {
                case LogType.Log: Console.Out.WriteLine(text); break;
                case LogType.Warning: Console.Out.WriteLine("[Warning] " + text); break;
                default: Console.Out.WriteLine("[Error] " + text); break;
            }
        }
    }

    /// <summary>
    /// Values live only in memory for the life of the process, unlike Unity, which stores them on
    /// disk.
    /// </summary>
    public class PlayerPrefs
    {
        static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();

        public static string GetString(string key, string defaultValue) => s_values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static void SetString(string key, string value) => s_values[key] = value;
        public static void SetInt(string key, int value) => s_values[key] = value;
        public static void DeleteAll() => s_values.Clear();
    }

    public sealed class SystemInfo
    {
        public static string processorType => Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER") ?? System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString();

        /// <summary>Set by the host: whether the device has a gyroscope.</summary>
        public static bool supportsGyroscope { get; set; }
    }

    public sealed class Resources
    {
        /// <summary>
        /// Frees nothing in this stub, unlike Unity, which unloads unused assets.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public abstract class PropertyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;

        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : PropertyAttribute
    {
        public readonly float height;

        public SpaceAttribute() { height = 8f; }

        public SpaceAttribute(float height) { this.height = height; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }

        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }

}
