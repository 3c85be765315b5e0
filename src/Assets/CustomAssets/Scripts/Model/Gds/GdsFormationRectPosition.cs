using UFramework;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    /// <summary>
    /// The FormationRectPosition table. No code looks its rows up, so loading only parses them.
    /// </summary>
    public class GdsFormationRectPosition : BaseGds
    {
        public override void LoadData()
        {
            base.LoadData();
            FormationRectPosition_ARRAY.Parser.ParseFrom(RowData);
        }
    }
}
