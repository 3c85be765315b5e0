namespace CustomAssets.Scripts.View.Ui.GaCha
{
    /// <summary>
    /// The currency of a lottery price: the LuckyCost table's CostType column.
    /// </summary>
    public enum CurrencyType
    {
        PayCurrency = 1
    }
}
