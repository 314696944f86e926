// Stand-in for the Unity engine (UnityEngine.Input, Touch, TouchPhase, KeyCode): input state that the host
// (the start program or a test) feeds with SetTouches, SimulateMouse and SetKey; each fed touch list and each
// press/release is seen by exactly one frame (the first frame that reads it), as Unity reports per-frame input.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public sealed class Input
    {
        // An edge (press, release, a fed touch list) belongs to the first frame that looks at it.
        private class Edge
        {
            private bool _pending;
            private int _frame = int.MinValue;
            public bool Pending { get { return _pending; } }
            public void Raise() { _pending = true; }
            public bool Seen()
            {
                if (_pending) { _pending = false; _frame = Time.frameCount; }
                return _frame == Time.frameCount;
            }
        }

        private class KeyState { public bool held; public Edge down = new Edge(), up = new Edge(); }

        private static readonly Dictionary<KeyCode, KeyState> _keys = new Dictionary<KeyCode, KeyState>();
        private static Touch[] _touches = new Touch[0];
        private static readonly Edge _touchesFed = new Edge();
        private static string _typed = "";
        private static readonly Edge _typedFed = new Edge();
        private static Vector3 _mousePosition;

        public static bool multiTouchEnabled = true;

        // Host API: the touches of the next frame (an empty call means no finger down).
        public static void SetTouches(params Touch[] touches)
        {
            _touches = touches ?? new Touch[0];
            _touchesFed.Raise();
        }

        // Host API: moves the mouse and holds or releases its left button.
        public static void SimulateMouse(Vector3 position, bool leftButtonHeld)
        {
            _mousePosition = position;
            SetKey(KeyCode.Mouse0, leftButtonHeld);
        }

        // Host API: holds or releases a key (mouse buttons are KeyCode.Mouse0..2).
        public static void SetKey(KeyCode key, bool held)
        {
            KeyState s = State(key);
            if (s.held == held) return;
            s.held = held;
            (held ? s.down : s.up).Raise();
            if (held && ((key >= KeyCode.A && key <= KeyCode.Z) || (key >= KeyCode.Alpha0 && key <= KeyCode.Alpha9) || key == KeyCode.Space))
            {
                if (!_typedFed.Pending) _typed = "";
                _typed += (char)key;
                _typedFed.Raise();
            }
        }

        private static KeyState State(KeyCode key)
        {
            KeyState s;
            if (!_keys.TryGetValue(key, out s)) { s = new KeyState(); _keys[key] = s; }
            return s;
        }

        public static Touch[] touches { get { return _touchesFed.Seen() ? (Touch[])_touches.Clone() : new Touch[0]; } }
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }

        public static Vector3 mousePosition { get { return _mousePosition; } }
        public static string inputString { get { return _typedFed.Seen() ? _typed : ""; } }

        public static bool GetKey(KeyCode key) { return State(key).held; }
        public static bool GetKeyDown(KeyCode key) { return State(key).down.Seen(); }
        public static bool GetKeyUp(KeyCode key) { return State(key).up.Seen(); }

        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

        // Unity's default virtual buttons: Fire1 is left Ctrl or the left mouse button.
        public static bool GetButton(string buttonName) { return buttonName == "Fire1" && (GetKey(KeyCode.LeftControl) || GetKey(KeyCode.Mouse0)); }
        public static bool GetButtonDown(string buttonName) { return buttonName == "Fire1" && (GetKeyDown(KeyCode.LeftControl) | GetKeyDown(KeyCode.Mouse0)); }
        public static bool GetButtonUp(string buttonName) { return buttonName == "Fire1" && (GetKeyUp(KeyCode.LeftControl) | GetKeyUp(KeyCode.Mouse0)); }

        public static bool anyKey
        {
            get
            {
                foreach (KeyState s in _keys.Values) if (s.held) return true;
                return false;
            }
        }
    }
}
