/*
 * One purchasable entry in a payment list. InitView matches a store SKU against the IAP table,
 * fills the title, price and diamond texts, and builds the PaymentItemInfo that a click sends to
 * start the payment. Without a match the entry hides itself.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Payment;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.PaymentView
{
    public class PaymentItem : MonoBehaviour
    {
        [SerializeField]
        protected Button ItemBtn;
        [SerializeField]
        protected Text TitleText;
        [SerializeField]
        protected Text PriceText;
        [SerializeField]
        protected Text DiamondCountText;
        [SerializeField]
        protected Text DiamondExtraText;

        private IapItem ItemInfo;
        private PaymentItemInfo PaymentInfo;

        public void InitView(string sku , string price)
        {
            var items = GdsManager.Instance.GetGds<GdsIapItem>().GetAllItem();
            IapItem matchedItem = null;
            // Takes the first entry, in enumeration order, whose IsAvailable equals 1 and whose
            // ProductId equals sku. Unavailable rows with the same SKU are skipped.
            foreach (var item in items)
            {
                if (item.Value.IsAvailable == 1 && item.Value.ProductId == sku)
                {
                    matchedItem = item.Value;
                    break;
                }
            }

            if (matchedItem != null)
            {
                ItemInfo = matchedItem;
                TitleText.text = ItemInfo.Name;
                // The price text comes from the caller, not from the table, and it is also stored
                // as the payment Amount.
                PriceText.text = price;
                DiamondCountText.text = ItemInfo.Diamond.ToString();
                DiamondExtraText.text = ItemInfo.DiamondPlus.ToString();
                PaymentInfo = new PaymentItemInfo
                {
                    Sku = sku,
                    Amount = price,
                    ItemId = matchedItem.Id.ToString()
                };
            }
            else
            {
                Debug.Log("No available item for this payment item");
                gameObject.SetActive(false);
            }
        }
        // Use this for initialization
        void Start()
        {
            ItemBtn.onClick.AddListener(OnItemClick);
        }

        private void OnItemClick()
        {
            // Ignores clicks made before a successful InitView, when no payment info exists yet.
            if (PaymentInfo == null)
            {
                return;
            }

            // The completion callback is empty, so nothing on this item reacts to the payment
            // result.
            NoObjSingleton<PaymentManager>.Instance.StartPayment(info => { }, PaymentInfo , PaymentType.Unknown);
        }       
    }
}
