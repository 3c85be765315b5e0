// Part of the engine stand-in: the state of one scene that the scene manager holds.
namespace UnityEngine.SceneManagement
{
    internal sealed class LoadedScene
    {
        internal LoadedScene(string name)
        {
            Name = name;
        }

        internal string Name { get; }

        internal bool IsLoaded { get; set; }
    }
}
