using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    /// <summary>
    /// One table. LoadData reads the file named after the table (the class name without
    /// "Gds": GdsItem reads "Item") into RowData, which each table parses.
    /// </summary>
    public abstract class BaseGds
    {
        protected byte[] RowData;

        public virtual void LoadData()
        {
            RowData = GdsManager.Instance.ReadDataConfig(GetType().Name.Substring(3));
        }
    }
}
