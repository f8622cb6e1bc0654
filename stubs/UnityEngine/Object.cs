// Stand-in for UnityEngine's Object, GameObject, Component, Behaviour, MonoBehaviour and ScriptableObject (no engine here): a plain object graph that Engine.Frame drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] string _name = "";
        /// <summary>Set once the object is destroyed; it then compares equal to null.</summary>
        [NonSerialized] internal bool destroyed;

        public virtual string name { get => _name; set => _name = value; }

        static bool IsNull(Object o) => o is null || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, null);
        }

        /// <summary>Keeps the original's local position, rotation and scale under the new parent.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, null, (position, rotation));
        }

        /// <summary>Takes effect at the end of the frame in which t seconds (game time) have passed.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (!IsNull(obj))
                Engine.ScheduleDestroy(obj, t);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] found = FindObjectsOfType<T>(false);
            return found.Length > 0 ? found[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);

        /// <summary>Objects of loaded scenes only (no assets), in creation order.</summary>
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            List<T> result = new List<T>();
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.destroyed || !go.IsLive || (!includeInactive && !go.activeInHierarchy))
                    continue;
                if (go is T g)
                    result.Add(g);
                foreach (Component c in go.components)
                    if (c is T t)
                        result.Add(t);
            }
            return result.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal Transform _transform;
        [NonSerialized] internal bool _activeSelf = true;
        /// <summary>The scene of a root object; null for assets (prefabs). Children use their root's.</summary>
        [NonSerialized] internal SceneManagement.SceneData sceneData;
        [NonSerialized] internal bool dying;

        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Type transformType = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? typeof(RectTransform) : typeof(Transform);
            _transform = (Transform)Activator.CreateInstance(transformType);
            _transform._gameObject = this;
            this.components.Add(_transform);
            sceneData = Engine.CreationScene;
            Engine.objects.Add(this);
            foreach (Type t in components)
                if (t != typeof(RectTransform) && t != typeof(Transform))
                    AddComponent(t);
            Engine.Refresh(this);
        }

        /// <summary>An empty shell for cloning: no transform, not registered.</summary>
        internal GameObject(string name, bool shell)
        {
            this.name = name;
        }

        public Transform transform => _transform;
        public bool activeSelf => _activeSelf;

        /// <summary>False for assets (prefabs), which are in no scene.</summary>
        public bool activeInHierarchy
        {
            get
            {
                if (Root.sceneData == null)
                    return false;
                for (Transform t = _transform; t is not null; t = t._parent)
                    if (!t._gameObject._activeSelf)
                        return false;
                return true;
            }
        }

        internal GameObject Root
        {
            get
            {
                Transform t = _transform;
                while (t._parent is not null)
                    t = t._parent;
                return t._gameObject;
            }
        }

        /// <summary>In a scene that has finished loading: only then messages run.</summary>
        internal bool IsLive => Root.sceneData is { loaded: true };

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
                return;
            _activeSelf = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
                return componentType == typeof(RectTransform) ? Engine.MakeRectTransform(this) : _transform;
            // Only the first type named in each RequireComponent is added here, whereas Unity also
            // adds the second and third types the attribute can name.
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.m_Type0) is null)
                    AddComponent(req.m_Type0);
            Component c = (Component)Activator.CreateInstance(componentType, true);
            Cloner.ApplySerializedDefaults(c);
            c._gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb)
                Engine.behaviours.Add(mb);
            Engine.Refresh(this);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t)
                    return t;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>(false);
            return all.Length > 0 ? all[0] : default;
        }

        /// <summary>Depth first, this object first.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> result = new List<T>();
            Collect(this, includeInactive, result);
            return result.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            foreach (Component c in go.components)
                if (c is T t)
                    result.Add(t);
            foreach (Transform child in go._transform._children)
                Collect(child._gameObject, includeInactive, result);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject _gameObject;
        /// <summary>OnAttached has run: the component is part of a scene (not an asset).</summary>
        [NonSerialized] internal bool attached;
        [NonSerialized] internal bool awoken;
        /// <summary>Live, active in hierarchy and enabled, as last reported by OnEnable/OnDisable.</summary>
        [NonSerialized] internal bool enabledState;
        [NonSerialized] internal bool dying;

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject._transform;
        public override string name { get => _gameObject?.name ?? base.name; set => _gameObject.name = value; }

        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentsInChildren<T>(includeInactive);

        /// <summary>Hook for other stand-ins: the component became part of a scene (after AddComponent, scene building, or an Instantiate clone's field copy).</summary>
        internal virtual void OnAttached() { }

        /// <summary>Hook for other stand-ins: the attached component or its GameObject was destroyed.</summary>
        internal virtual void OnDetached() { }

        /// <summary>Hook for stand-ins: the component became live+active+enabled (true) or stopped being so (false).</summary>
        internal virtual void OnEngineEnable(bool on) { }

        internal virtual bool SelfEnabled => true;
    }

    public class Behaviour : Component
    {
        [SerializeField] internal bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                if (_gameObject is not null)
                    Engine.Sync(this);
            }
        }

        public bool isActiveAndEnabled => m_Enabled && _gameObject is not null && _gameObject.activeInHierarchy;

        internal override bool SelfEnabled => m_Enabled;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool started;
        [NonSerialized] internal List<Coroutine> coroutines;

        /// <summary>Runs the routine up to its first yield now, then once per frame after Update.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(routine);
            (coroutines ??= new List<Coroutine>()).Add(c);
            c.Step();
            c.lastStepFrame = Time.frameCount;
            if (c.done)
                coroutines.Remove(c);
            return c;
        }

        public void StopAllCoroutines()
        {
            if (coroutines == null)
                return;
            foreach (Coroutine c in coroutines)
                c.done = true;
            coroutines.Clear();
        }

        internal void StepCoroutines()
        {
            if (coroutines == null || coroutines.Count == 0)
                return;
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.lastStepFrame == Time.frameCount)
                    continue;
                c.lastStepFrame = Time.frameCount;
                c.Step();
                if (c.done)
                    coroutines.Remove(c);
                if (destroyed || coroutines.Count == 0)
                    return;
            }
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            Cloner.ApplySerializedDefaults(so);
            return so;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A started routine; nested IEnumerators run inside it, yielding a Coroutine or AsyncOperation waits for it.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        object _waitingOn;
        float _waitUntil;
        internal bool done;
        internal int lastStepFrame = -1;

        internal Coroutine(IEnumerator routine) { _stack.Push(routine); }

        internal void Step()
        {
            switch (_waitingOn)
            {
                case WaitForSeconds _ when Time.time < _waitUntil:
                case Coroutine c when !c.done:
                case AsyncOperation op when !op.isDone:
                    return;
            }
            _waitingOn = null;
            while (_stack.Count > 0)
            {
                IEnumerator top = _stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    break;
                }
                if (!more)
                {
                    _stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    _stack.Push(nested);
                    continue;
                }
                _waitingOn = y;
                if (y is WaitForSeconds w)
                    _waitUntil = Time.time + w.seconds;
                return;
            }
            _stack.Clear();
            done = true;
        }
    }
}
