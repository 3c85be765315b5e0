using UFramework;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    /// <summary>
    /// The City table. No code looks its rows up, so loading only parses them.
    /// </summary>
    public class GdsCity : BaseGds
    {
        public override void LoadData()
        {
            base.LoadData();
            City_ARRAY.Parser.ParseFrom(RowData);
        }
    }
}
