/*
 * A loading step that starts payment initialization. It collects every IAP key from the game data
 * table, selects Google as the default backend, and asks PaymentManager to initialize with those
 * SKUs. The coroutine yields once and does not wait for the init callback, so this step can finish
 * before prices arrive. If the callback reports success, the parsed price info replaces the static
 * PaymentPriceInfo; otherwise a message naming the failure is logged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.LoadingProgress;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.Payment
{
    public class PaymentLoadingItem : LoadingItemBase
    {
        /// <summary>
        /// Starts as an empty PaymentInitInfo, so IsInit() returns false until a successful init
        /// callback replaces it.
        /// </summary>
        public static PaymentInitInfo PaymentPriceInfo = new PaymentInitInfo();

        public PaymentLoadingItem()
        {

        }

        private void OnInitPaymentCallBack(PaymentCallbackInfo info)
        {
            if (info.Result == PaymentResult.Success)
            {
                // On success, info.Info carries the raw init string, which the default backend
                // parses into currency and prices.
                PaymentPriceInfo = NoObjSingleton<PaymentManager>.Instance.GetInitInfo(info.Info);
            }
            else
            {
                // Any result not matched by a case below keeps this generic message.
                string msg = "Payment Init Error";
                switch (info.Result)
                {
                case PaymentResult.NotInit:
                    msg = "Payment Init Error: Not Init";
                    break;
                case PaymentResult.AlreadyInit:
                    msg = "Payment Already Init";
                    break;
                case PaymentResult.InitDataCorruption:
                    msg = "Payment Init Error: Init Data Corruption";
                    break;
                case PaymentResult.NoPaymentType:
                    msg = "Payment Init Error: No Payment Type";
                    break;
                case PaymentResult.Unknown:
                    msg = "Payment Init Error: Unknown";
                    break;
                case PaymentResult.AsyncInProgress:
                    msg = "Payment Init Error: Async In Progress";
                    break;
                case PaymentResult.InPayment:
                    msg = "Payment Init Error: In Payment";
                    break;
                case PaymentResult.WrongPlatform:
                    msg = "Payment Init Error: Wrong Platform";
                    break;
                }

                EDebug.Log(msg);
            }
        }

        protected override IEnumerator ActualLoadingCoroutine()
        {
            List<string> skuList = new List<string>();
            // Only the dictionary keys are used, and they become the SKU list.
            Dictionary<string, Iap>.Enumerator iter = GdsManager.Instance.GetGds<GdsIap>().GetAllItem().GetEnumerator();
            while (iter.MoveNext())
            {
                skuList.Add(iter.Current.Key);
            }

            // The default must be set before InitPayment, because initialization passes
            // PaymentType.Unknown and PreparePayment resolves that to the default.
            NoObjSingleton<PaymentManager>.Instance.SetDefaultPayment(PaymentType.Google);
            // Needs at least one SKU, because the manager joins the list and drops its first
            // character.
            NoObjSingleton<PaymentManager>.Instance.InitPayment(OnInitPaymentCallBack, skuList);
            yield return null;
        }
    }
}
