// Stand-in for UnityEngine.SceneManagement.Scene: a handle on a scene that the scene manager holds.
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly LoadedScene _scene;

        internal Scene(LoadedScene scene)
        {
            _scene = scene;
        }

        public string name
        {
            get { return _scene?.Name; }
        }

        public bool isLoaded
        {
            get { return _scene != null && _scene.IsLoaded; }
        }

        internal LoadedScene Loaded
        {
            get { return _scene; }
        }

        /// <summary>
        /// Unity throws for a scene that is not loaded; this stub returns its roots anyway.
        /// </summary>
        public GameObject[] GetRootGameObjects()
        {
            var scene = _scene;
            return GameObject.Roots.Where(r => r.Scene == scene).ToArray();
        }
    }
}
