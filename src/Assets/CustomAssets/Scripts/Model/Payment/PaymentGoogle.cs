using Assets.CustomAssets.Scripts.Foundation.Common;
using Newtonsoft.Json;

namespace Assets.CustomAssets.Scripts.Model.Payment
{
    /// <summary>
    /// Google Play's billing. This machine has no Google Play store, so every action answers
    /// WrongPlatform: the store never starts and nothing is ever paid.
    /// </summary>
    public class PaymentGoogle : PaymentBase
    {
        private PaymentItemInfo _item;

        public override void Init(string initInfo)
        {
            _item = null;
            Finish();
        }

        public override void Pay(PaymentItemInfo item)
        {
            _item = item;
            Finish();
        }

        public override void ServerVerify()
        {
            Finish();
        }

        /// <summary>
        /// The answer is JSON: {"MoneyCode":"USD","ItemList":[{"Sku":"...","Price":"..."}]}.
        /// </summary>
        public override PaymentInitInfo GetInitInfo(string rawInfo)
        {
            return JsonConvert.DeserializeObject<PaymentInitInfo>(rawInfo);
        }

        private void Finish()
        {
            var info = new PaymentCallbackInfo { Result = PaymentResult.WrongPlatform, Item = _item };
            NoObjSingleton<PaymentManager>.Instance.OnPaymentActionFinish(this, info);
        }
    }
}
