// Stand-in for the engine (UnityEngine): Debug, Application, Screen, Cursor, Input, KeyCode, PlayerPrefs, Resources, Event, Gizmos.
// Stand-in-only members: Input.Press/Release/SetAxis (the start says what is pressed), Input.mousePosition/mouseScrollDelta
// setters, and Resources.Register (assets that Resources.Load finds). OnGUI is called with Event.current on a frame
// where keys or mouse buttons went down (from the loop's FrameEnd).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message);
        /// <summary>
        /// The context argument is dropped in this stub; in Unity it links the console message to
        /// that object in the editor.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
        /// <summary>
        /// Both line helpers draw nothing in this stub, unlike Unity, which shows the line in the
        /// Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f, bool depthTest = true) { }
    }

    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        static string _persistent;
        public static string persistentDataPath
        {
            get
            {
                // Unity derives this path from the platform and the company and product names.
                // This stub uses GAME_DATA_PATH when it is set, and otherwise a ".game-standin"
                // folder under the home or temp folder.
                if (_persistent == null)
                {
                    var env = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                    var home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                    _persistent = !string.IsNullOrEmpty(env) ? env
                        : Path.Combine(string.IsNullOrEmpty(home) ? Path.GetTempPath() : home, ".game-standin");
                }
                Directory.CreateDirectory(_persistent);
                return _persistent;
            }
        }
        // The game's own data folder (its StreamingAssets) lies under the persistent one, so that each run's data path holds it.
        public static string dataPath => Path.Combine(persistentDataPath, "Data");
        /// <summary>
        /// This is always true in the stub, while Unity gives false in the editor outside Play
        /// mode.
        /// </summary>
        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = -1;
        public static string version => "1.0";
        public static string loadedLevelName => SceneManager.GetActiveScene().name;
        public static RuntimePlatform platform =>
            OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        public static void Quit() => Quit(0);
        /// <summary>
        /// The exit code is ignored and only the loop's quit flag is set, whereas Unity closes the
        /// running player.
        /// </summary>
        public static void Quit(int exitCode) => EngineLoop.QuitRequested = true;
        /// <summary>
        /// This stub only logs the address, while Unity opens it with the system's handler.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
    }

    public struct Resolution
    {
        public int width, height, refreshRate;
        public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        /// <summary>
        /// The stub returns a fixed pair of modes, not the display's supported modes as Unity does.
        /// </summary>
        public static Resolution[] resolutions => new[] { new Resolution { width = 1280, height = 720, refreshRate = 60 }, new Resolution { width = 1920, height = 1080, refreshRate = 60 } };
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate = 0)
        {
            Screen.width = width; Screen.height = height; fullScreen = fullscreen;
        }
    }

    public enum CursorLockMode { None, Locked, Confined }
    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>(), _down = new HashSet<KeyCode>(), _up = new HashSet<KeyCode>();
        static readonly List<(KeyCode key, bool press)> _pending = new List<(KeyCode, bool)>();
        static readonly Dictionary<string, float> _axes = new Dictionary<string, float>(), _prevAxes = new Dictionary<string, float>();
        static readonly Dictionary<string, float> _pendingAxes = new Dictionary<string, float>();
        static Input() { EngineLoop.FrameEnd += () => Event.Send(_down); }

        // Stand-in only: the key goes down at the start of the next frame and stays held until Release.
        public static void Press(KeyCode key) => _pending.Add((key, true));
        public static void Release(KeyCode key) => _pending.Add((key, false));
        // Stand-in only: an axis or button (by name) holds this value from the next frame on.
        public static void SetAxis(string axisName, float value) => _pendingAxes[axisName] = value;

        internal static void BeginFrame()
        {
            _prevAxes.Clear();
            foreach (var a in _axes) _prevAxes[a.Key] = a.Value;
            foreach (var a in _pendingAxes) _axes[a.Key] = a.Value;
            _pendingAxes.Clear();
            foreach (var (key, press) in _pending)
                if (press) { if (_held.Add(key)) _down.Add(key); }
                else if (_held.Remove(key)) _up.Add(key);
            _pending.Clear();
        }
        internal static void EndFrame() { _down.Clear(); _up.Clear(); }
        internal static void Reset()
        {
            _held.Clear(); _down.Clear(); _up.Clear(); _pending.Clear(); _axes.Clear(); _prevAxes.Clear(); _pendingAxes.Clear();
            mousePosition = Vector3.zero; mouseScrollDelta = Vector2.zero;
        }

        public static bool GetKey(KeyCode key) => _held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => _up.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool anyKeyDown => _down.Count > 0;
        // The characters typed this frame: the keys gone down whose codes are printable characters.
        public static string inputString => string.Concat(_down.Where(k => k >= KeyCode.Space && k < KeyCode.Delete).Select(k => (char)k));
        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }

        // The engine's default input axes: Horizontal A/D and arrows, Vertical W/S and arrows, Jump on Space.
        static float KeyAxis(string name, HashSet<KeyCode> keys)
        {
            bool K(KeyCode k) => keys.Contains(k);
            switch (name)
            {
                case "Horizontal": return (K(KeyCode.D) || K(KeyCode.RightArrow) ? 1f : 0f) - (K(KeyCode.A) || K(KeyCode.LeftArrow) ? 1f : 0f);
                case "Vertical": return (K(KeyCode.W) || K(KeyCode.UpArrow) ? 1f : 0f) - (K(KeyCode.S) || K(KeyCode.DownArrow) ? 1f : 0f);
                case "Jump": return K(KeyCode.Space) ? 1f : 0f;
                default: return 0f;
            }
        }
        public static float GetAxisRaw(string axisName) =>
            _axes.TryGetValue(axisName ?? "", out var v) && v != 0f ? v : KeyAxis(axisName, _held);
        /// <summary>
        /// There is no smoothing here, so GetAxis equals GetAxisRaw. Unity moves GetAxis toward its
        /// target by the axis's sensitivity and gravity.
        /// </summary>
        public static float GetAxis(string axisName) => GetAxisRaw(axisName);
        public static bool GetButton(string buttonName) => GetAxisRaw(buttonName) != 0f;
        public static bool GetButtonDown(string buttonName) =>
            KeyAxis(buttonName, _down) != 0f || (_axes.TryGetValue(buttonName, out var v) && v != 0f && (!_prevAxes.TryGetValue(buttonName, out var p) || p == 0f));
        public static bool GetButtonUp(string buttonName) =>
            KeyAxis(buttonName, _up) != 0f || (_prevAxes.TryGetValue(buttonName, out var p) && p != 0f && (!_axes.TryGetValue(buttonName, out var v) || v == 0f));
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Percent = 37, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
        Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        LeftCurlyBracket = 123, Pipe = 124, RightCurlyBracket = 125, Tilde = 126, Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        RightCommand = 309, LeftCommand = 310, LeftWindows = 311, RightWindows = 312, AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5, JoystickButton6,
        JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11, JoystickButton12, JoystickButton13,
        JoystickButton14, JoystickButton15, JoystickButton16, JoystickButton17, JoystickButton18, JoystickButton19,
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory for the run in this stub, while Unity stores them on disk
        /// between runs.
        /// </summary>
        static readonly Dictionary<string, object> _prefs = new Dictionary<string, object>();
        public static bool HasKey(string key) => _prefs.ContainsKey(key);
        public static void SetInt(string key, int value) => _prefs[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => _prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetString(string key, string value) => _prefs[key] = value;
        internal static void DeleteAll() => _prefs.Clear();
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();
        // Stand-in only: makes an asset loadable at a path under a Resources folder (without extension).
        public static void Register(string path, Object asset)
        {
            if (string.IsNullOrEmpty(asset.name)) asset.name = path.Substring(path.LastIndexOf('/') + 1);
            _assets[path] = asset;
        }
        internal static void Clear() => _assets.Clear();
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance) =>
            _assets.TryGetValue(path, out var a) && a && systemTypeInstance.IsInstanceOfType(a) ? a : null;
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var prefix = path.TrimEnd('/') + "/";
            return _assets.Where(p => (p.Key == path || path == "" || p.Key.StartsWith(prefix)) && p.Value is T && p.Value)
                          .OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => (T)p.Value).ToArray();
        }
    }

    // The GUI event that OnGUI reads. Stand-in: on a frame where keys or mouse buttons went down, OnGUI is
    // called once for each of them after LateUpdate, with a key event for a key (none for a mouse button).
    public class Event
    {
        public static Event current { get; private set; }
        public bool isKey { get; private set; }
        public KeyCode keyCode { get; private set; }

        /// <summary>
        /// Unity also calls OnGUI every frame for layout and repaint events, not only when keys or
        /// mouse buttons are pressed, as here.
        /// </summary>
        internal static void Send(IEnumerable<KeyCode> down)
        {
            foreach (var key in down.OrderBy(k => k).ToArray())
            {
                current = new Event { isKey = key < KeyCode.Mouse0, keyCode = key < KeyCode.Mouse0 ? key : KeyCode.None };
                foreach (var go in EngineLoop._objects.Where(g => g.activeInHierarchy).ToArray())
                    foreach (var mb in go.GetComponents<MonoBehaviour>())
                        if (mb.enabled && EngineLoop.FindMethod(mb.GetType(), "OnGUI") != null) EngineLoop.Message(mb, "OnGUI");
            }
            current = null;
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        /// <summary>
        /// Gizmos draw nothing in this stub, unlike Unity, which draws them in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
