// Stand-in for Rewired's Player (no input devices here): each action holds one value set by the host or a test
// with SetAxis; it shows from the next frame on, and Down/Up are edges between frames.
using System.Collections.Generic;

namespace Rewired
{
    public class Player
    {
        /// <summary>An action's value must pass this (positive or negative) to count as a pressed button.</summary>
        private const float BUTTON_THRESHOLD = 0.5f;

        private readonly Dictionary<int, float> _set = new Dictionary<int, float>();
        private readonly Dictionary<int, float> _current = new Dictionary<int, float>();
        private readonly Dictionary<int, float> _previous = new Dictionary<int, float>();

        // --- stand-in setters (host/tests); the value is read from the next frame on ---

        public void SetAxis(int actionId, float value)
        {
            _set[actionId] = value;
        }

        // --- Rewired API ---

        public float GetAxis(int actionId)
        {
            return Value(_current, actionId);
        }

        public bool GetButton(int actionId)
        {
            return Value(_current, actionId) > BUTTON_THRESHOLD;
        }

        public bool GetButtonDown(int actionId)
        {
            return Value(_current, actionId) > BUTTON_THRESHOLD && !(Value(_previous, actionId) > BUTTON_THRESHOLD);
        }

        public bool GetButtonUp(int actionId)
        {
            return !(Value(_current, actionId) > BUTTON_THRESHOLD) && Value(_previous, actionId) > BUTTON_THRESHOLD;
        }

        public bool GetNegativeButtonDown(int actionId)
        {
            return Value(_current, actionId) < -BUTTON_THRESHOLD && !(Value(_previous, actionId) < -BUTTON_THRESHOLD);
        }

        public bool GetAnyButton()
        {
            foreach (float v in _current.Values)
                if (v > BUTTON_THRESHOLD)
                    return true;
            return false;
        }

        public bool GetAnyNegativeButton()
        {
            foreach (float v in _current.Values)
                if (v < -BUTTON_THRESHOLD)
                    return true;
            return false;
        }

        // --- frame bookkeeping (ReInput) ---

        internal void NextFrame()
        {
            _previous.Clear();
            foreach (var pair in _current)
                _previous[pair.Key] = pair.Value;
            _current.Clear();
            foreach (var pair in _set)
                _current[pair.Key] = pair.Value;
        }

        internal void Clear()
        {
            _set.Clear();
            _current.Clear();
            _previous.Clear();
        }

        private static float Value(Dictionary<int, float> values, int actionId)
        {
            float v;
            return values.TryGetValue(actionId, out v) ? v : 0f;
        }
    }
}
