/*
 * Visible only inside its assembly. None through Normal are set to 0 to 5, and the rest count on
 * implicitly from Move 6 to HelpTip 24, so inserting a member renumbers every member after it.
 */
namespace CustomAssets.Scripts.View.Ui.InnerCity
{
    internal enum CircleType
    {
        None = 0,
        Init = 1,
        Both = 2,
        Upgrading = 3,
        Working = 4,
        Normal = 5,
        Move,
        LevelUp,
        Build,
        BuildAccelerate,
        BuildUpgrade,
        SubBuild,
        BuildDelete,
        BuildEstablished,
        QuickResource,
        ArmyQuickOpen,
        ArmyTrain,
        DefendFormation,
        QuickSlice,
        ArmyList,
        ArmyCure,
        SpceStation,
        RotateRight,
        PlaceArchitecture,
        HelpTip
    }
}
