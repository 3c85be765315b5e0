using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.View.CameraView;
using Assets.CustomAssets.Scripts.View.UiManager;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The root objects of the scene "CityScene": the camera, the holder of the UI over buildings,
    /// and the city (CityView with CityModelView, from the view file Scenes/CityScene), which lays
    /// out the player's buildings and locked areas itself; the home screen opens over it.
    /// </summary>
    public static class CityScene
    {
        public const string Name = "CityScene";

        public static void Create()
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            camera.AddComponent<CameraHeightChangeController>();
            new GameObject("SceneUI").AddComponent<SceneUIManager>();
            Object.Instantiate(Resources.Load<GameObject>("Scenes/" + Name)).name = "City";
            // The scene's state opens the home screen over it, as entering the world map does.
            CODWindowManager.Instance.Open(UiViewEnum.PveHomeNewView, null, WindowLayer.GameGui, WindowAni.DefaultOpen);
        }
    }
}
