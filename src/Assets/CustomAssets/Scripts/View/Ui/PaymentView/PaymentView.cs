/*
 * Fills a payment window's fixed set of item slots from a loaded price list, hiding slots that
 * have no price, and closes the window when the back button is pressed. Start wires the button,
 * then fills the slots, then refreshes currency; a model-view refresh reruns only the currency
 * step.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.ModelView.Ui;
using Assets.CustomAssets.Scripts.Model.Payment;
namespace Assets.CustomAssets.Scripts.View.Ui.PaymentView
{
	public class PaymentView : Window<PaymentModelView>
	{
		[SerializeField] protected Button BackBtn;
		[SerializeField] protected Text MoneyText;
		[SerializeField] protected Text GoldText;
		[SerializeField] protected Text DiamondText;
		[SerializeField] protected PaymentItem[] ItemList;

		private void Start()
		{
			BackBtn.onClick.AddListener(OnBackClick);
			InitItemView();
			RefreshCurrency();
		}
		private void InitItemView()
		{
			// The price list is read only here, so the slots are not refilled when the window
			// refreshes.
			PaymentInitInfo paymentInitInfo = PaymentLoadingItem.PaymentPriceInfo;

			if (paymentInitInfo.IsInit())
			{
				int slotIndex = 0;

				foreach (var item in ItemList)
				{

					// Slot i takes price entry i: with three entries and five slots, slots 0 to 2
					// get a SKU and price and slots 3 and 4 are hidden.
					if (paymentInitInfo.ItemList.Count > slotIndex)
					{
						PaymentPriceInfo itemInfo = paymentInitInfo.ItemList[slotIndex];
						item.InitView(itemInfo.Sku, itemInfo.Price);
					}
					else
					{
						item.gameObject.SetActive(false);
						Debug.Log($"No payment item available in slot {slotIndex}");
					}
					slotIndex++;
				}
			}
			else
			{
				Debug.Log("Payment Price Info not Init!");
				foreach (var item in ItemList)
				{
					item.gameObject.SetActive(false);
				}
			}
		}
		private void RefreshCurrency()
		{

		}
		private void OnBackClick()
		{
			Close(WindowAni.CloseAniNone, null);
		}
		protected override void Refresh(object dataChangedInfos = null)
		{
			RefreshCurrency();
		}
	}
}
