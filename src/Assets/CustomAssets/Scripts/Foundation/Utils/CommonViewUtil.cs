using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.World;
using Assets.CustomAssets.Scripts.ModelView.Ui.MarchSpeedupModelView;
using Assets.CustomAssets.Scripts.View.Ui.Components;
using Assets.CustomAssets.Scripts.View.UiManager;
using Com.Albetro.Cod.Protocol;
using UnityEngine;
using UnityEngine.UI;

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

        /// <summary>
        /// Opens the march items window, whose items call the march back.
        /// </summary>
        public static void MarchQueueRecall(MarchInfo march)
        {
            OpenMarchItems(march, MarchViewType.MarchRecall);
        }

        /// <summary>
        /// Opens the march items window, whose items speed the march up.
        /// </summary>
        public static void MarchQueueSpeedUp(MarchInfo march)
        {
            OpenMarchItems(march, MarchViewType.MarchSpeed);
        }

        // A march takes the general speed-up items.
        private static void OpenMarchItems(MarchInfo march, MarchViewType viewType)
        {
            var param = new MarchSpeedParam { ViewType = viewType, Speedtype = SpeedType.Normal, March = march };
            CODWindowManager.Instance.Open(UiViewEnum.MarchSpeedupView, param, WindowLayer.Popup);
        }

        /// <summary>
        /// Creates a model renderer from its prefab under the parent (the scene root when null) and
        /// points its camera at the image; a model name also loads that model as a hero.
        /// </summary>
        public static ThreeModelToUI CreateModelToUI(RawImage displayImg, Transform parent = null, string modelName = "")
        {
            var prefab = Res.Assets.Load<GameObject>(FileUtil.GetFileFullPath("ThreeModelToUI"));
            var modelUnit = Utility.AddChildGameObjectAsLastSibling(prefab, parent).GetComponent<ThreeModelToUI>();
            modelUnit.InitDisplayCamera(displayImg, modelName);
            return modelUnit;
        }
    }
}
