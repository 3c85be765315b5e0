namespace Assets.CustomAssets.Scripts.Model.Payment
{
    /// <summary>
    /// The server's answer on a purchase that it checked; no code reads its values yet.
    /// </summary>
    public enum PaymentCheckResult
    {
    }
}
