using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.StateMachine;
using Assets.CustomAssets.Scripts.Foundation.Utils;

namespace Start
{
    /// <summary>
    /// The root objects of each scene that the game loads, created when it loads. Once a scene has
    /// loaded, the scene state machine's behaviour tells its listeners (SceneStateChangeAction's
    /// LoadSceneCompleteEvent), as its animator, which has no asset here, would.
    /// </summary>
    public static class SceneRoots
    {
        public static void Build(string sceneName)
        {
            SceneLoadManager.LoadSceneCompleteAction -= SceneStateLoaded;
            SceneLoadManager.LoadSceneCompleteAction += SceneStateLoaded;
            if (sceneName == CityScene.Name)
            {
                CityScene.Create();
            }
            if (sceneName == WorldScene.Name)
            {
                WorldScene.Create();
            }
            ScenePvp.Build(sceneName);
        }

        private static void SceneStateLoaded(string sceneName)
        {
            Utility.SafePostEvent(SceneStateChangeAction.LoadSceneCompleteEvent, sceneName);
        }
    }
}
