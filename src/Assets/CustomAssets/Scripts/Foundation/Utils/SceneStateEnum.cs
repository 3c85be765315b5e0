namespace Assets.CustomAssets.Scripts.Foundation.Utils
{
    /// <summary>
    /// The moves between the game's scenes: entering a scene, or leaving one for the scene before.
    /// </summary>
    public enum SceneStateEnum
    {
        CitySceneEnter = 0,
        WorldMapEnter = 1,
        EarthEnter = 2,
        PveHomeEnter = 3,
        PvpFormationEnter = 4,
        PvpFormationComplete = 5,
        PvpPlaybackEnter = 6,
        PvpPlaybackComplete = 7
    }
}
