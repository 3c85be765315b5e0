/*
 * On scene start, sends a one-time new-user tracking event for reaching the world map, then clears
 * the first-play flag so the event is not sent again.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.LoadingProgress;
using Assets.CustomAssets.Scripts.Foundation.TrackUtil;

namespace Assets.CustomAssets.Scripts.View.World
{
    public class WorldMapSceneRoot : SceneRoot
    {
        protected void Start()
        {
            if (LoadingSceneFirstPlayItem.IsFirstPlayGame())
            {
                TrackController.TrackNewUser("25_World");
                LoadingSceneFirstPlayItem.SetFirstPlay(false);
            }
        }
    }
}
