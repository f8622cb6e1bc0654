// Stand-in for UnityEngine's Input and KeyCode (no devices here): the host feeds keys and the mouse.
//   Input.SetKey(KeyCode key, bool down)                  - hold (true) or release (false) a key.
//   Input.SetMouse(Vector3 position, int button, bool down) - move the mouse (screen pixels) and hold or
//                                                            release button 0..2; a button below 0 only moves.
// A press or release set between two frames is seen by GetKeyDown/GetKeyUp (GetMouseButtonDown/Up)
// during exactly the next Engine.Frame, even if undone before it; GetKey follows the held state.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> _up = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }

        public static void SetKey(KeyCode key, bool down)
        {
            if (down && _held.Add(key))
                _down.Add(key);
            else if (!down && _held.Remove(key))
                _up.Add(key);
        }

        public static void SetMouse(Vector3 position, int button, bool down)
        {
            mousePosition = position;
            if (button >= 0)
                SetKey(KeyCode.Mouse0 + button, down);
        }

        public static bool GetKey(KeyCode key) => _held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => _up.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        public static bool anyKeyDown => _down.Count > 0;

        internal static void EndFrame()
        {
            _down.Clear();
            _up.Clear();
        }

        internal static void ResetAll()
        {
            _held.Clear();
            EndFrame();
            mousePosition = Vector3.zero;
        }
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
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
    }
}
