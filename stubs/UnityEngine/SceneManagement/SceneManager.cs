// Stand-in for UnityEngine.SceneManagement.SceneManager: scenes are not files; SceneBuilder creates a scene's root objects.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static readonly LoadedScene _kept = new LoadedScene("DontDestroyOnLoad") { IsLoaded = true };
        private static readonly List<LoadedScene> _scenes = new List<LoadedScene>();
        private static readonly List<(LoadedScene Scene, LoadSceneMode Mode, AsyncOperation Operation)> _pending = new List<(LoadedScene, LoadSceneMode, AsyncOperation)>();
        private static LoadedScene _active;
        private static LoadedScene _building;

        static SceneManager()
        {
            Reset();
        }

        // Called with a scene's name while the scene loads; the objects it creates are that scene's roots.
        public static Action<string> SceneBuilder { get; set; }

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static LoadedScene CreationScene
        {
            get { return _building ?? _active; }
        }

        internal static LoadedScene KeptScene
        {
            get { return _kept; }
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        // Like Unity, the load happens at the end of the frame.
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Request(sceneName, mode, null);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var operation = new AsyncOperation();
            Request(sceneName, mode, operation);
            return operation;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var scene = _scenes.FirstOrDefault(s => s.Name == sceneName);
            var operation = new AsyncOperation();
            if (scene != null)
            {
                // The unload happens at once, so the operation is already done when it is
                // returned, unlike Unity, where an unload completes over later frames.
                Unload(scene);
            }
            operation.Complete();
            return operation;
        }

        public static Scene GetSceneByName(string name)
        {
            return new Scene(_scenes.FirstOrDefault(s => s.Name == name));
        }

        public static Scene GetActiveScene()
        {
            return new Scene(_active);
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded)
            {
                return false;
            }
            _active = scene.Loaded;
            return true;
        }

        // One empty scene, as at start-up, with no listeners.
        internal static void Reset()
        {
            _scenes.Clear();
            _scenes.Add(_active = new LoadedScene("") { IsLoaded = true });
            _pending.Clear();
            sceneLoaded = null;
        }

        internal static void LoadPending()
        {
            foreach (var pending in _pending.ToList())
            {
                _pending.Remove(pending);
                var scene = pending.Scene;
                if (pending.Mode == LoadSceneMode.Single)
                {
                    foreach (var old in _scenes.Where(s => s != scene && s.IsLoaded).ToList())
                    {
                        Unload(old);
                    }
                    _active = scene;
                    Time.LevelLoaded();
                }
                _building = scene;
                try
                {
                    SceneBuilder?.Invoke(scene.Name);
                }
                finally
                {
                    _building = null;
                }
                scene.IsLoaded = true;
                sceneLoaded?.Invoke(new Scene(scene), pending.Mode);
                pending.Operation?.Complete();
            }
        }

        private static void Request(string sceneName, LoadSceneMode mode, AsyncOperation operation)
        {
            // Any name makes a scene here, unlike Unity, which gives an error for a scene that is
            // not in the build.
            var scene = new LoadedScene(sceneName);
            _scenes.Add(scene);
            _pending.Add((scene, mode, operation));
        }

        private static void Unload(LoadedScene scene)
        {
            _scenes.Remove(scene);
            foreach (var root in GameObject.Roots.Where(r => r.Scene == scene).ToList())
            {
                root.DestroyNow();
            }
            if (_active == scene)
            {
                // With no loaded scene left, the kept scene becomes active; Unity refuses to
                // unload the last loaded scene instead.
                _active = _scenes.FirstOrDefault(s => s.IsLoaded) ?? _kept;
            }
        }
    }
}
