namespace Assets.CustomAssets.Scripts.Model.Unit.Pve
{
    /// <summary>
    /// The kind of a battle goal: the condition table's Type column.
    /// </summary>
    public enum TargetInfoType
    {
        CompleteMission = 1,
        AlliesSurvival = 2,
        MissionTime = 3,
        ProtectUnit = 4,
        KillUnit = 5
    }
}
