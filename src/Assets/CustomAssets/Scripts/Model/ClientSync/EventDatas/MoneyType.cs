namespace Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas
{
    /// <summary>
    /// The currency a price is paid in: a cost table's CostType column.
    /// </summary>
    public enum MoneyType
    {
        RechargeCurrency = 1
    }
}
