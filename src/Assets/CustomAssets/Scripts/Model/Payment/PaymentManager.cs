/*
 * Singleton that routes purchase and initialization requests to one payment backend at a time and
 * returns results through the caller's callback. PreparePayment picks the backend (the given type,
 * or the default when the type is Unknown) and stores it with the callback and item. It rejects a
 * new request while one is pending. The backend reports back through OnPaymentActionFinish, which
 * clears the pending state before the callback runs. Callbacks are started as coroutines and run
 * one frame later. When the network reconnects during a purchase that has an item, the backend is
 * asked to verify with the server again.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Network.Socket;
using Assets.CustomAssets.Scripts.Model.Player;

namespace Assets.CustomAssets.Scripts.Model.Payment
{
    public class PaymentManager : NoObjSingleton<PaymentManager>
    {
        /// <summary>
        /// Backends by type, filled in Init. Only Google is registered, so any other type yields
        /// NoPaymentType.
        /// </summary>
        private Dictionary<PaymentType, PaymentBase> _paymentList;
        private PaymentType _defaultType;
        /// <summary>
        /// Non-null while a request is pending. InPayment checks it, and OnPaymentActionFinish
        /// compares reports against it.
        /// </summary>
        private PaymentBase _currentPayment;
        private PaymentCallback _callback;
        /// <summary>
        /// Null for initialization requests, so the reconnect handler does not re-verify them.
        /// </summary>
        private PaymentItemInfo _item;

        public PaymentManager()
        {

        }

        public bool InPayment
        {
            get
            {
                return (null != _currentPayment);
            }
        }

        private void InitPaymentList()
        {
            _paymentList.Add(PaymentType.Google, new PaymentGoogle());
        }

        private void ResetPaymentState()
        {
            _currentPayment = null;
            _callback = null;
            _item = null;
        }

        protected override void Init()
        {
            ResetPaymentState();

            _defaultType = PaymentType.Unknown;
            _paymentList = new Dictionary<PaymentType, PaymentBase>();
            InitPaymentList();
            PomeloClient.NetWorkStateChangedEvent += OnNetworkStateChange;
        }

        public void SetDefaultPayment(PaymentType type)
        {
            _defaultType = type;
        }

        public void StartPayment(PaymentCallback callback, PaymentItemInfo item, PaymentType type = PaymentType.Unknown)
        {
            // Reading PlayerModel.PlayerData throws unless player data is ready. The caller's item
            // object is filled in place.
            item.UserId = PlayerModel.PlayerData.Id.ToString();
            item.ServerId = "0";
            if (PreparePayment(callback, item, type))
            {
                // _item is the same object passed in; PreparePayment stored it.
                _currentPayment.Pay(_item);
            }
        }

        public void StartPayment(PaymentCallback callback, string sku, string itemId, string money)
        {
            PaymentItemInfo item = new PaymentItemInfo()
            {
                Sku = sku,
                ItemId = itemId,
                Amount = money,
            };

            // The type argument is omitted, so the default backend is used.
            StartPayment(callback, item);
        }

        private void InitPayment(PaymentCallback callback, string initInfo, PaymentType type = PaymentType.Unknown)
        {
            if (PreparePayment(callback, null, type))
            {
                _currentPayment.Init(initInfo);
            }
        }

        public void InitPayment(PaymentCallback callback, List<string> skuList)
        {
            // Builds a comma-joined list by putting a comma before each SKU and then dropping the
            // first character. For ["a","b"] this gives ",a,b" and then "a,b". With an empty list,
            // Substring(1) on an empty string throws ArgumentOutOfRangeException.
            string skus = string.Empty;
            foreach (string sku in skuList)
            {
                skus += "," + sku;
            }

            skus = skus.Substring(1);

            InitPayment(callback, skus);
        }

        /// <summary>
        /// Parsing is delegated to the default backend. If no backend is registered for the default
        /// type, it returns an empty PaymentInitInfo whose IsInit() is false.
        /// </summary>
        public PaymentInitInfo GetInitInfo(string rawInfo)
        {
            PaymentBase paymentNow = null;
            if (_paymentList.TryGetValue(_defaultType, out paymentNow))
            {
                return paymentNow.GetInitInfo(rawInfo);
            }

            return new PaymentInitInfo();
        }

        public void OnPaymentActionFinish(PaymentBase payment, PaymentCallbackInfo info)
        {
            // A report from a backend other than the pending one is logged and dropped, so the
            // current callback never receives it.
            if (payment != _currentPayment)
            {
                EDebug.Log("Payment Error : current payment does not match!");
                return;
            }

            DoCallback(info);
        }

        private void OnNetworkStateChange(NetWorkState state)
        {
            // Only purchases are re-verified, since initialization stores a null item.
            if (NetWorkState.Connected == state && InPayment && null != _item)
            {
                _currentPayment.ServerVerify();
            }
        }

        private bool PreparePayment(PaymentCallback callback, PaymentItemInfo item, PaymentType type)
        {
            if (InPayment)
            {
                // Reports InPayment to the new caller without touching the state of the pending
                // request.
                DoCallbackWithoutResetState(callback, item, PaymentResult.InPayment);
                return false;
            }

            PaymentType paymentType = (PaymentType.Unknown == type) ? _defaultType : type;
            // TryGetValue writes _currentPayment directly. On a miss it sets the field to null, so
            // InPayment stays false.
            if (_paymentList.TryGetValue(paymentType, out _currentPayment))
            {
                _callback = callback;
                _item = item;

                return true;
            }

            DoCallbackWithoutResetState(callback, item, PaymentResult.NoPaymentType);
            return false;
        }

        private void DoCallback(PaymentCallbackInfo info)
        {
            // With no stored callback, the result is dropped and the state is not reset.
            if (null == _callback)
            {
                return;
            }

            // The callback is copied before ResetPaymentState clears it, so a new request can
            // start by the time the callback runs.
            PaymentCallback theCallback = _callback;
            ResetPaymentState();
            DoCallback(theCallback, info);
        }

        private void DoCallback(PaymentCallback callback, PaymentCallbackInfo info)
        {
            if (null == callback)
            {
                return;
            }

            Utility.UtilityStartCoroutine(DoCallbackNextFrame(callback, info));
        }

        private void DoCallbackWithoutResetState(PaymentCallback callback, PaymentItemInfo item, PaymentResult result)
        {
            PaymentCallbackInfo info = new PaymentCallbackInfo();
            info.Item = item;
            info.Result = result;
            DoCallback(callback, info);
        }

        private IEnumerator DoCallbackNextFrame(PaymentCallback callback, PaymentCallbackInfo info)
        {
            // Waiting one frame keeps a caller from receiving its result inside the call that
            // started the request, even for immediate rejections from PreparePayment.
            yield return null;
            if (null != callback)
            {
                callback(info);
            }
        }
    }
}
