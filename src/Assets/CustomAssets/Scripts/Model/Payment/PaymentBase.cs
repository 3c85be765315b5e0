namespace Assets.CustomAssets.Scripts.Model.Payment
{
    /// <summary>
    /// One store. Each action ends by handing its result to PaymentManager.OnPaymentActionFinish.
    /// </summary>
    public abstract class PaymentBase
    {
        /// <summary>
        /// Starts the store with the comma-separated SKUs whose prices are wanted.
        /// </summary>
        public abstract void Init(string initInfo);

        public abstract void Pay(PaymentItemInfo item);

        /// <summary>
        /// Has the server check the purchase in progress again.
        /// </summary>
        public abstract void ServerVerify();

        /// <summary>
        /// The currency and prices in the store's answer to Init.
        /// </summary>
        public abstract PaymentInitInfo GetInitInfo(string rawInfo);
    }
}
