using UnityEngine;

namespace Start
{
    /// <summary>
    /// The root objects of the scene "WorldMapScene": the map's ground and tile data (view file
    /// Scenes/WorldMapData, from the data/ files), and the map (WorldMapView with its model views,
    /// camera, layers, pools and prefabs, from the view file Scenes/WorldMapScene). The map comes
    /// alive once the data has started, as the scene's order of execution has it; its camera looks
    /// straight down on the map, orthographic.
    /// </summary>
    public static class WorldScene
    {
        public const string Name = "WorldMapScene";

        public static void Create()
        {
            var data = Object.Instantiate(Resources.Load<GameObject>("Scenes/WorldMapData"));
            data.name = "WorldMapData";
            var map = Object.Instantiate(Resources.Load<GameObject>("Scenes/" + Name));
            map.name = "WorldMap";
            var camera = map.transform.Find("WorldCamera").GetComponent<Camera>();
            camera.gameObject.tag = "MainCamera";
            camera.orthographic = true;
            camera.orthographicSize = 6;
            camera.transform.position = new Vector3(0, 20, 0);
            data.AddComponent<WorldMapStarter>().Map = map;
        }
    }
}
