// Stand-in for the Unity engine, written for this project: Input (fed by EngineHost), Time (fixed step) and Screen.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace UnityEngine
{
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>(), s_down = new HashSet<KeyCode>(), s_up = new HashSet<KeyCode>(), s_release = new HashSet<KeyCode>();
        static readonly List<(KeyCode key, bool down, bool press)> s_pending = new List<(KeyCode, bool, bool)>();
        internal static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
        internal static Touch[] s_touches = new Touch[0];
        static bool s_off;

        internal static KeyCode MouseKey(int button) => KeyCode.Mouse0 + button;
        internal static void Queue(KeyCode k, bool down, bool press) => s_pending.Add((k, down, press));
        internal static void BeginFrame()
        {
            s_down.Clear(); s_up.Clear();
            foreach (var k in s_release) if (s_held.Remove(k)) s_up.Add(k);
            s_release.Clear();
            foreach (var (k, down, press) in s_pending)
            {
                if (down) { if (s_held.Add(k)) s_down.Add(k); if (press) s_release.Add(k); }
                else if (s_held.Remove(k)) s_up.Add(k);
            }
            s_pending.Clear();
        }
        internal static void EndFrame() { }
        internal static void Reset()
        {
            s_held.Clear(); s_down.Clear(); s_up.Clear(); s_release.Clear(); s_pending.Clear(); s_axes.Clear();
            s_touches = new Touch[0]; s_off = false; EngineHost.mousePosition = Vector3.zero;
        }

        /// <summary>Called by ZenvirixCMS: stops user input until TurnOnUserInteraction.</summary>
        public static void TurnOffUserInteraction() { s_off = true; }
        public static void TurnOnUserInteraction() { s_off = false; }

        public static bool GetKeyDown(KeyCode key) => !s_off && s_down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !s_off && s_up.Contains(key);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(MouseKey(button));
        public static float GetAxis(string name) => s_off ? 0f : s_axes.TryGetValue(name, out var v) ? v : 0f;
        public static Vector3 mousePosition => EngineHost.mousePosition;
        public static int touchCount => s_off ? 0 : s_touches.Length;
        public static Touch GetTouch(int index) => s_off ? throw new ArgumentException("Index out of bounds.") : s_touches[index];
    }

    public static class Time
    {
        internal const float Step = 1f / 30f;
        static readonly Stopwatch s_clock = Stopwatch.StartNew();
        static double s_time;
        static float s_scale = 1f;
        /// <summary>
        /// A fixed 1/30 s scaled by timeScale, not the measured frame time Unity gives;
        /// timeAsDouble grows by this amount on each Advance call.
        /// </summary>
        public static float deltaTime => Step * s_scale;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get => s_scale; set => s_scale = Math.Max(0f, value); }
        public static double timeAsDouble => s_time;
        public static float realtimeSinceStartup => (float)s_clock.Elapsed.TotalSeconds;
        internal static void Advance() { s_time += deltaTime; }
        internal static void Reset() { s_time = 0; s_scale = 1f; fixedDeltaTime = 0.02f; s_clock.Restart(); }
    }

    public static class Screen
    {
        /// <summary>
        /// Starts at 1080 by 1920 and changes only when these fields are set, unlike Unity, which
        /// reports the real screen or window size.
        /// </summary>
        internal static int s_width = 1080, s_height = 1920;
        public static int width => s_width;
        public static int height => s_height;
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Delete = 127, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260, Keypad5 = 261, Keypad6 = 262, Keypad7 = 263, Keypad8 = 264, Keypad9 = 265,
        KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293, F13 = 294, F14 = 295, F15 = 296,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Percent = 37, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41, Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64, LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109, N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        LeftCurlyBracket = 123, Pipe = 124, RightCurlyBracket = 125, Tilde = 126,
        Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310, LeftWindows = 311, RightWindows = 312, AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Mouse3 = 326, Mouse4 = 327, Mouse5 = 328, Mouse6 = 329,
        JoystickButton0 = 330, JoystickButton1 = 331, JoystickButton2 = 332, JoystickButton3 = 333
    }
}
