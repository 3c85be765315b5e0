using UFramework;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    /// <summary>
    /// The Conversion table. No code looks its rows up, so loading only parses them.
    /// </summary>
    public class GdsConversion : BaseGds
    {
        public override void LoadData()
        {
            base.LoadData();
            Conversion_ARRAY.Parser.ParseFrom(RowData);
        }
    }
}
