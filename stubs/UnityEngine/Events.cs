// Stand-in for UnityEngine.Events (no inspector here): listeners are added in code and called in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>Listeners added in code are not serialized, so an Instantiate copy starts without them.</summary>
    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => (_listeners ??= new List<UnityAction>()).Add(call);

        public void Invoke()
        {
            if (_listeners == null)
                return;
            foreach (UnityAction call in _listeners.ToArray())
                call();
        }
    }
}
