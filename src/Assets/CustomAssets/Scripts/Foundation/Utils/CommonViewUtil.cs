using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Model.World;

namespace Assets.CustomAssets.Scripts.Foundation.Utils
{
    /// <summary>
    /// Moves between screens that several views share.
    /// </summary>
    public static class CommonViewUtil
    {
        /// <summary>
        /// Loads the world map centred on the point; the map's view takes the point when it starts.
        /// </summary>
        public static void GotoWorldPoint(TilePoint point)
        {
            var worldMapData = NoObjSingleton<WorldMapData>.Instance;
            worldMapData.MoveToPoint = point;
            worldMapData.IsMoveToPoint = true;
            Singleton<SceneLoadManager>.Instance.LoadScene(SceneStateEnum.WorldMapEnter);
        }
    }
}
