// Stand-in for Unity's player loop and its static services (no engine here): Engine (the frame loop the host calls), Time, Debug, Application, Screen and Gizmos.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Stand-in only: the host drives the game by calling Frame once per frame. Scenes come from
    /// SceneManager.RegisterScene; Input's setters feed keys and mouse.
    /// </summary>
    public static class Engine
    {
        /// <summary>Raised each frame after time advanced, before physics and Update (input devices latch here).</summary>
        public static event Action EarlyUpdate;

        /// <summary>Raised each frame after LateUpdate (tweens run here).</summary>
        public static event Action LateFrame;

        /// <summary>
        /// GameObjects created (or instantiated) while this is true are assets, i.e. prefabs: in no scene,
        /// never awoken or updated, inactive in hierarchy; Instantiate clones them into the active scene.
        /// </summary>
        public static bool CreatingAssets;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        /// <summary>Audio sources and particle systems of scenes, whose play time advances each frame.</summary>
        internal static readonly List<IPlayback> playbacks = new List<IPlayback>();
        static readonly List<(Object obj, float due)> _pendingDestroy = new List<(Object, float)>();

        internal static SceneData CreationScene => CreatingAssets ? null : SceneManager.CreationTarget;

        /// <summary>
        /// One frame of dt seconds: time, EarlyUpdate, Physics2D.Simulate, Start/Update, coroutines, LateUpdate,
        /// LateFrame, audio and particle play time, pending Destroy, scene loading steps, input edges cleared.
        /// </summary>
        public static void Frame(float dt)
        {
            Time.Advance(dt);
            Guard(EarlyUpdate);
            Guard(() => Physics2D.Simulate(Time.deltaTime));

            MonoBehaviour[] all = behaviours.ToArray();
            foreach (MonoBehaviour mb in all)
            {
                if (Running(mb) && !mb.started)
                {
                    mb.started = true;
                    Send(mb, Message.Start);
                }
            }
            foreach (MonoBehaviour mb in all)
                if (Running(mb) && mb.started)
                    Send(mb, Message.Update);
            foreach (MonoBehaviour mb in all)
                if (!mb.destroyed && mb.coroutines != null && mb._gameObject.IsLive)
                    mb.StepCoroutines();
            foreach (MonoBehaviour mb in all)
                if (Running(mb) && mb.started)
                    Send(mb, Message.LateUpdate);
            Guard(LateFrame);

            foreach (IPlayback p in playbacks.ToArray())
                p.Advance(Time.deltaTime, Time.unscaledDeltaTime);

            for (int i = 0; i < _pendingDestroy.Count;)
            {
                if (_pendingDestroy[i].due <= Time.time)
                {
                    Object o = _pendingDestroy[i].obj;
                    _pendingDestroy.RemoveAt(i);
                    DestroyNow(o);
                }
                else
                {
                    i++;
                }
            }
            SceneManager.Step();
            Input.EndFrame();
        }

        /// <summary>
        /// Destroys every object of every scene and all assets, forgets registered scenes, resets Time, Input,
        /// Random, Screen, AudioListener.volume and Application.QuitRequested, drops all tweens and releases
        /// every Rewired action.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go._transform._parent is null)
                    DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            playbacks.Clear();
            _pendingDestroy.Clear();
            SceneManager.ResetAll();
            Time.ResetAll();
            Input.ResetAll();
            Screen.SetResolution(1920, 1080, true);
            Random.InitState(Random.DefaultSeed);
            Application.QuitRequested = false;
            AudioListener.volume = 1f;
            CreatingAssets = false;
            DG.Tweening.DOTween.ResetAll();
            Rewired.ReInput.ResetAll();
        }

        static bool Running(MonoBehaviour mb) => !mb.destroyed && mb.enabledState;

        static void Guard(Action action)
        {
            try
            {
                action?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            _pendingDestroy.Add((obj, Time.time + Math.Max(0f, t)));
        }

        /// <summary>Attaches new scene components, then brings every component below go to its state: Awake, OnEnable, OnDisable.</summary>
        internal static void Refresh(GameObject go)
        {
            if (go is null || go.destroyed || go._transform is null)
                return;
            List<Component> list = new List<Component>();
            Collect(go, list);
            if (go.Root.sceneData != null)
                foreach (Component c in list)
                    Attach(c);
            foreach (Component c in list)
                Sync(c);
        }

        static void Collect(GameObject go, List<Component> list)
        {
            list.AddRange(go.components);
            foreach (Transform child in go._transform._children)
                Collect(child._gameObject, list);
        }

        static void Attach(Component c)
        {
            if (c.attached || c.destroyed)
                return;
            c.attached = true;
            Guard(c.OnAttached);
        }

        internal static void Sync(Component c)
        {
            if (c.destroyed)
                return;
            GameObject go = c._gameObject;
            if (go.Root.sceneData != null)
                Attach(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb is not null && !mb.awoken && IsActive(c))
            {
                mb.awoken = true;
                Send(mb, Message.Awake);
                if (c.destroyed)
                    return;
            }
            bool active = IsActive(c);
            bool on = active && c.SelfEnabled;
            if (on != c.enabledState)
            {
                c.enabledState = on;
                if (mb is not null)
                    Send(mb, on ? Message.OnEnable : Message.OnDisable);
                Guard(() => c.OnEngineEnable(on));
            }
            if (mb is not null && !active)
                mb.StopAllCoroutines();
        }

        static bool IsActive(Component c)
        {
            GameObject go = c._gameObject;
            return !c.dying && !go.dying && go.IsLive && go.activeInHierarchy;
        }

        /// <summary>Destroy without delay: OnDisable, OnDestroy (if awoken) and OnDetached for the object and its children.</summary>
        internal static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed)
                return;
            switch (o)
            {
                case GameObject go:
                    if (go.dying)
                        return;
                    List<GameObject> gos = new List<GameObject>();
                    CollectObjects(go, gos);
                    foreach (GameObject g in gos)
                        g.dying = true;
                    foreach (GameObject g in gos)
                        foreach (Component c in g.components.ToArray())
                            Sync(c);
                    foreach (GameObject g in gos)
                        foreach (Component c in g.components.ToArray())
                            Finish(c);
                    go._transform._parent?._children.Remove(go._transform);
                    foreach (GameObject g in gos)
                    {
                        g.destroyed = true;
                        objects.Remove(g);
                    }
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    if (c.dying)
                        return;
                    c.dying = true;
                    Sync(c);
                    Finish(c);
                    c._gameObject.components.Remove(c);
                    break;
                default:
                    o.destroyed = true;
                    break;
            }
        }

        static void CollectObjects(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go._transform._children)
                CollectObjects(child._gameObject, list);
        }

        static void Finish(Component c)
        {
            if (c.destroyed)
                return;
            if (c is MonoBehaviour mb)
            {
                if (mb.awoken)
                    Send(mb, Message.OnDestroy);
                mb.StopAllCoroutines();
                behaviours.Remove(mb);
            }
            if (c.attached)
                Guard(c.OnDetached);
            c.destroyed = true;
        }

        /// <summary>Replaces the plain Transform of go by a RectTransform with the same place in the hierarchy.</summary>
        internal static RectTransform MakeRectTransform(GameObject go)
        {
            if (go._transform is RectTransform existing)
                return existing;
            Transform old = go._transform;
            RectTransform rt = new RectTransform
            {
                _gameObject = go,
                m_LocalPosition = old.m_LocalPosition,
                m_LocalRotation = old.m_LocalRotation,
                m_LocalScale = old.m_LocalScale,
                _parent = old._parent,
                attached = old.attached,
                enabledState = old.enabledState,
            };
            foreach (Transform child in old._children)
            {
                child._parent = rt;
                rt._children.Add(child);
            }
            if (old._parent is not null)
                old._parent._children[old._parent._children.IndexOf(old)] = rt;
            go.components[go.components.IndexOf(old)] = rt;
            go._transform = rt;
            old.destroyed = true;
            return rt;
        }

        enum Message { Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy }

        static readonly Dictionary<Type, MethodInfo[]> _messages = new Dictionary<Type, MethodInfo[]>();

        /// <summary>Calls the message method (any visibility, most derived first); an exception is logged, as Unity does. A Start returning IEnumerator runs as a coroutine.</summary>
        static void Send(MonoBehaviour mb, Message message)
        {
            Type type = mb.GetType();
            if (!_messages.TryGetValue(type, out MethodInfo[] methods))
            {
                string[] names = Enum.GetNames(typeof(Message));
                methods = new MethodInfo[names.Length];
                for (int i = 0; i < names.Length; i++)
                {
                    for (Type t = type; t != null && t != typeof(MonoBehaviour) && methods[i] == null; t = t.BaseType)
                        methods[i] = t.GetMethod(names[i], BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                }
                _messages[type] = methods;
            }
            MethodInfo method = methods[(int)message];
            if (method == null)
                return;
            try
            {
                if (method.Invoke(mb, null) is IEnumerator routine)
                    mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }
    }

    /// <summary>Something whose play time advances with the frames.</summary>
    internal interface IPlayback
    {
        void Advance(float deltaTime, float unscaledDeltaTime);
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>Simulated: the sum of all frame times, not the wall clock.</summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            frameCount++;
        }

        internal static void ResetAll()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public enum LogType { Error, Warning, Exception }

    /// <summary>Prints to the console with a prefix: [Warning], [Error], [Exception]. Drawing does nothing.</summary>
    public static class Debug
    {
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }

        static void Write(LogType type, object message)
        {
            string text = message?.ToString() ?? "Null";
            Console.WriteLine("[" + type + "] " + text);
            Application.RaiseLog(text, type == LogType.Exception ? ((Exception)message).StackTrace ?? "" : "", type);
        }
    }

    public static class Application
    {
        /// <summary>Stand-in only: set by Quit, so the host can stop; cleared by Engine.Reset.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>A folder of this run under the temp folder (not created here).</summary>
        public static string dataPath { get; } = Path.Combine(Path.GetTempPath(), "standin-run-" + Environment.ProcessId, "Data");

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>Every Debug message (and exceptions logged from messages), e.g. for tests to collect errors.</summary>
        public static event LogCallback logMessageReceived;

        internal static void RaiseLog(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);

        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            QuitRequested = true;
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL " + url);
        }
    }

    /// <summary>1920 x 1080 unless the host calls SetResolution.</summary>
    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    /// <summary>Draws nothing.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
