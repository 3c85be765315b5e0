namespace Assets.CustomAssets.Scripts.Foundation.Sound
{
    /// <summary>
    /// The names of the clips under Resources/Audios that the code plays.
    /// </summary>
    public enum AudioNameEnum
    {
        City_Default_Background,
        City_Default_BuildEstablished,
        City_Default_BuildImediately,
        City_Default_EnterWorldOrCity,
        City_Default_PickUpBuilding,
        City_Default_PlacingBuilding,
        City_Default_TapUnlockArea,
        PVP_Default_Background,
        PVP_Default_BattleDefeat,
        PVP_Default_BattleVictory,
        Ui_Default_HeroLevelUp,
        World_Default_Background
    }
}
