// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): scenes and their loading. Engine scenes are not
// written: a scene's content comes from the builder the host registered for its name (none: an empty scene).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal int Handle;

        public string name => SceneManager.NameOf(Handle);

        public bool isLoaded => SceneManager.IsLoaded(Handle);

        public bool IsValid() => Handle != 0;

        public GameObject[] GetRootGameObjects()
        {
            var self = this;
            return GameObject.All.Where(go => go.transform.parent == null && go.scene == self).ToArray();
        }

        public static bool operator ==(Scene a, Scene b) => a.Handle == b.Handle;

        public static bool operator !=(Scene a, Scene b) => a.Handle != b.Handle;

        public override bool Equals(object other) => other is Scene s && s.Handle == Handle;

        public override int GetHashCode() => Handle;
    }

    public static class SceneManager
    {
        private static readonly Dictionary<int, string> _names = new Dictionary<int, string>();
        private static readonly List<int> _loaded = new List<int>();
        private static readonly List<(AsyncOperation operation, Action run)> _operations = new List<(AsyncOperation, Action)>();
        internal static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();
        private static int _nextHandle = 1;
        private static int _active;
        private static int _building;
        private static int _dontDestroyOnLoad;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static event UnityAction<Scene> sceneUnloaded;

        public static int sceneCount => _loaded.Count;

        internal static Scene DontDestroyOnLoadScene
        {
            get
            {
                if (_dontDestroyOnLoad == 0)
                {
                    _dontDestroyOnLoad = NewHandle("DontDestroyOnLoad");
                }
                return new Scene { Handle = _dontDestroyOnLoad };
            }
        }

        internal static Scene SceneForNewObjects
        {
            get
            {
                if (_building == 0 && _active == 0)
                {
                    _active = NewHandle("Untitled");
                    _loaded.Add(_active);
                }
                return new Scene { Handle = _building != 0 ? _building : _active };
            }
        }

        internal static string NameOf(int handle) => _names.TryGetValue(handle, out var name) ? name : "";

        internal static bool IsLoaded(int handle) => _loaded.Contains(handle) || (handle != 0 && handle == _dontDestroyOnLoad);

        private static int NewHandle(string name)
        {
            var handle = _nextHandle++;
            _names[handle] = name;
            return handle;
        }

        public static Scene GetActiveScene() => new Scene { Handle = _active };

        public static Scene GetSceneAt(int index) => new Scene { Handle = _loaded[index] };

        public static Scene GetSceneByName(string name) => new Scene { Handle = _loaded.FirstOrDefault(h => _names[h] == name) };

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode) => Queue(new AsyncOperation(true), () => Load(sceneName, mode));

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
            => Queue(new AsyncOperation(false), () => Load(sceneName, mode));

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!_loaded.Contains(scene.Handle))
            {
                return null;
            }
            return Queue(new AsyncOperation(false), () => Unload(scene.Handle));
        }

        private static AsyncOperation Queue(AsyncOperation operation, Action run)
        {
            _operations.Add((operation, run));
            return operation;
        }

        internal static void ProcessOperations()
        {
            foreach (var entry in _operations.ToList())
            {
                if (entry.operation.RequestedFrame >= Time.frameCount && !entry.operation.Immediate)
                {
                    continue;
                }
                _operations.Remove(entry);
                entry.run();
                entry.operation.Complete();
            }
        }

        private static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var handle in _loaded.ToList())
                {
                    Unload(handle);
                }
            }
            // Any name loads, through its registered builder or as an empty scene, where Unity
            // logs an error and loads nothing for a scene missing from the build settings.
            var scene = new Scene { Handle = NewHandle(sceneName) };
            _loaded.Add(scene.Handle);
            if (mode == LoadSceneMode.Single || _active == 0)
            {
                _active = scene.Handle;
            }
            if (Builders.TryGetValue(sceneName, out var builder))
            {
                var previous = _building;
                _building = scene.Handle;
                try
                {
                    PlayerLoop.Deferred(builder);
                }
                finally
                {
                    _building = previous;
                }
            }
            sceneLoaded?.Invoke(scene, mode);
        }

        private static void Unload(int handle)
        {
            var scene = new Scene { Handle = handle };
            foreach (var root in scene.GetRootGameObjects())
            {
                root.DestroyNow();
            }
            _loaded.Remove(handle);
            if (_active == handle)
            {
                // Unloading the last loaded scene is allowed here and leaves the active handle at
                // 0, an invalid scene; Unity refuses to unload the last loaded scene.
                _active = _loaded.FirstOrDefault();
            }
            sceneUnloaded?.Invoke(scene);
        }

        internal static void Reset()
        {
            _names.Clear();
            _loaded.Clear();
            _operations.Clear();
            Builders.Clear();
            _active = _building = _dontDestroyOnLoad = 0;
            sceneLoaded = null;
            sceneUnloaded = null;
        }
    }
}
