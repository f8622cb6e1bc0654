// Stand-in for UnityEngine.SceneManagement (no scene files here): the host registers a builder per scene; loading runs it over a few frames, unloading destroys the scene's objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>progress rises over the frames of a load or unload; isDone once it finished.</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal int framesLeft;
        internal int frames;
        internal Action finish;

        public bool isDone { get; internal set; }
        public float progress => isDone ? 1f : (float)(0.9 * (frames - framesLeft) / frames);
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal sealed class SceneData
    {
        public string name;
        /// <summary>False while its builder runs; objects awake when it becomes true.</summary>
        public bool loaded;
        public bool unloading;
    }

    public struct Scene
    {
        internal readonly SceneData data;

        internal Scene(SceneData data) { this.data = data; }

        public string name => data?.name;
        public bool isLoaded => data is { loaded: true };

        /// <summary>Root objects of the scene in creation order.</summary>
        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            if (data != null)
                foreach (GameObject go in Engine.objects)
                    if (!go.destroyed && go._transform._parent is null && go.sceneData == data)
                        roots.Add(go);
            return roots.ToArray();
        }
    }

    public static class SceneManager
    {
        const int LoadFrames = 3;
        const int UnloadFrames = 2;

        static readonly List<(string name, int buildIndex, Action<Scene> build)> _registered = new List<(string, int, Action<Scene>)>();
        /// <summary>Scenes being built or loaded, in load order.</summary>
        static readonly List<SceneData> _scenes = new List<SceneData>();
        static readonly List<AsyncOperation> _operations = new List<AsyncOperation>();
        static SceneData _active;
        static SceneData _building;

        /// <summary>Where new GameObjects go: the scene being built, else the active scene (an "Untitled" one is made if there is none).</summary>
        internal static SceneData CreationTarget => _building ?? ActiveData;

        static SceneData ActiveData
        {
            get
            {
                if (_active == null)
                {
                    _active = new SceneData { name = "Untitled", loaded = true };
                    _scenes.Add(_active);
                }
                return _active;
            }
        }

        /// <summary>
        /// Stand-in only: the scene called name with this build index is made by calling build while the
        /// scene is being loaded; GameObjects created meanwhile land in it, and they awake once build returns.
        /// </summary>
        public static void RegisterScene(string name, int buildIndex, Action<Scene> build)
        {
            _registered.RemoveAll(s => s.name == name || s.buildIndex == buildIndex);
            _registered.Add((name, buildIndex, build));
        }

        public static int sceneCount => _scenes.Count;
        public static Scene GetSceneAt(int index) => new Scene(_scenes[index]);
        public static Scene GetActiveScene() => new Scene(ActiveData);

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded || !_scenes.Contains(scene.data))
                return false;
            _active = scene.data;
            return true;
        }

        public static Scene GetSceneByName(string name) => new Scene(_scenes.Find(s => s.name == name));

        /// <summary>Takes effect at the end of the current frame.</summary>
        public static void LoadScene(string sceneName) => Load(Find(sceneName, -1), LoadSceneMode.Single, 1);
        public static void LoadScene(int sceneBuildIndex) => Load(Find(null, sceneBuildIndex), LoadSceneMode.Single, 1);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Load(Find(sceneName, -1), mode, LoadFrames);

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));

        /// <summary>The scene's objects are destroyed when it finishes; null (and an error) if the scene is not loaded.</summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            SceneData data = scene.data;
            if (data == null || !data.loaded || data.unloading || !_scenes.Contains(data))
            {
                Debug.LogError("Scene to unload is invalid");
                return null;
            }
            data.unloading = true;
            return NewOperation(UnloadFrames, () => Unload(data));
        }

        static (string name, int buildIndex, Action<Scene> build)? Find(string name, int buildIndex)
        {
            foreach (var s in _registered)
                if (name != null ? s.name == name : s.buildIndex == buildIndex)
                    return s;
            Debug.LogError("Scene '" + (name ?? buildIndex.ToString()) + "' couldn't be loaded because it has not been registered (SceneManager.RegisterScene).");
            return null;
        }

        static AsyncOperation NewOperation(int frames, Action finish)
        {
            AsyncOperation op = new AsyncOperation { frames = frames, framesLeft = frames, finish = finish };
            _operations.Add(op);
            return op;
        }

        static AsyncOperation Load((string name, int buildIndex, Action<Scene> build)? scene, LoadSceneMode mode, int frames)
        {
            if (scene is not { } s)
                return null;
            return NewOperation(frames, () => Build(s.name, s.build, mode));
        }

        static void Build(string name, Action<Scene> build, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData old in _scenes.ToArray())
                    Unload(old);
                _active = null;
            }
            SceneData data = new SceneData { name = name };
            _scenes.Add(data);
            if (mode == LoadSceneMode.Single)
                _active = data;
            SceneData previous = _building;
            _building = data;
            try
            {
                build?.Invoke(new Scene(data));
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                _building = previous;
            }
            data.loaded = true;
            foreach (GameObject root in new Scene(data).GetRootGameObjects())
                Engine.Refresh(root);
        }

        static void Unload(SceneData data)
        {
            foreach (GameObject root in new Scene(data).GetRootGameObjects())
                Engine.DestroyNow(root);
            data.loaded = false;
            _scenes.Remove(data);
            if (_active == data)
                _active = _scenes.Count > 0 ? _scenes[0] : null;
        }

        /// <summary>One frame of every pending load or unload; they finish in the order they were started.</summary>
        internal static void Step()
        {
            foreach (AsyncOperation op in _operations.ToArray())
            {
                if (--op.framesLeft > 0)
                    continue;
                _operations.Remove(op);
                op.finish?.Invoke();
                op.isDone = true;
            }
        }

        internal static void ResetAll()
        {
            _registered.Clear();
            _scenes.Clear();
            _operations.Clear();
            _active = _building = null;
        }
    }
}
