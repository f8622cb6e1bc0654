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
        V = 118,
        Mouse0 = 323, Mouse1, Mouse2,
    }
}
