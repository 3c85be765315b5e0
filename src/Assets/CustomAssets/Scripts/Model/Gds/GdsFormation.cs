namespace Assets.CustomAssets.Scripts.Model.Gds
{
    /// <summary>
    /// The Formation table. No code reads its rows, and a row message named Formation would clash
    /// with BattleLogic.Model.Formation in the files that import both namespaces, so it has no
    /// schema: loading only reads its file.
    /// </summary>
    public class GdsFormation : BaseGds
    {
    }
}
