/*
 * SceneLoadManager maps the loaded scene name to CityScene or WorldMap, and any other name to
 * None.
 */
namespace Assets.CustomAssets.Scripts.Foundation.Utils
{
    public enum CodSceneEnums
    {
        None = 0,
        CityScene = 1,
        WorldMap = 2
    }
}
