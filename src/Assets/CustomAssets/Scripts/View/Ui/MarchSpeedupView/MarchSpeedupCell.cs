/*
 * One row in the march speed-up or recall list, built for one item config. SetData looks up the
 * player's owned copy of the item and hides the row when there is none. Otherwise it stores the
 * march id and view type that OnClickUse later sends. The click sends either a speed-up request or
 * a recall request, chosen by the view type, using the owned item.
 */
using Assets.CustomAssets.Scripts.Foundation;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.NetManager;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.ModelView;
using Assets.CustomAssets.Scripts.ModelView.Ui.MarchSpeedupModelView;
using Assets.CustomAssets.Scripts.View;
using Assets.CustomAssets.Scripts.View.Ui.BackPackView;
using Assets.CustomAssets.Scripts.View.UiManager;
using Com.Albetro.Cod.Protocol;
using CustomAssets.Scripts.View.Ui.BackPackView;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.MarchSpeedupView
{
	public class MarchSpeedupCell : MonoBehaviour
	{
		[SerializeField] protected Text ItemName;
		[SerializeField] protected Text ItemDesc;
		[SerializeField] protected Text ItemPrice;
		[SerializeField] protected Button  UseBtn;
		[SerializeField] protected Button BuyAndUseBtn;
    
		[SerializeField] protected ItemRect ItemRect;

		private long m_MarchId;
		private Item m_ItemConfig;
		private ProtoItem m_Item;
		private MarchViewType m_ViewType;
    
		public void  SetData(Item itemConfig, long marchId,MarchViewType viewType)
		{
			m_ItemConfig = itemConfig;
			// When the player owns none of this item the row is hidden and the method returns at once,
			// with an unset march id and view type.
			m_Item = PlayerModel.PlayerData.GetProtoItemByCfgId(m_ItemConfig.Id);
			if (m_Item == null)
			{
				gameObject.SetActive(false);
				return ;
			}
			gameObject.SetActive(true);
			m_MarchId = marchId;
			m_ViewType = viewType;
			ItemName.text = LangUtil.GetString(itemConfig.Name);
			ItemDesc.text =LangUtil.GetString(itemConfig.Descript);
			// A row with a zero count is still shown, but its use button component is disabled.
			UseBtn.enabled = m_Item.Count > 0;
			UseBtn.gameObject.SetActive(true);
			BuyAndUseBtn.gameObject.SetActive(false);

			ItemRect.SetItemId(itemConfig.Id);
			ItemRect.SetNew(false);
			ItemRect.SetNum(m_Item.Count);
		}

		protected void OnEnable()
		{
			// Listeners are added on enable and removed on disable, so a row that is toggled off
			// and on keeps one listener per button.
			UseBtn.onClick.AddListener(OnClickUse);
			BuyAndUseBtn.onClick.AddListener(OnClickUseAndBuy);
		}

		protected void OnDisable()
		{
			UseBtn.onClick.RemoveListener(OnClickUse);
			BuyAndUseBtn.onClick.RemoveListener(OnClickUseAndBuy);
		}

		private void OnClickUseAndBuy()
		{
		}

		private void OnClickUse()
		{
			// The owned count is checked again here, so a click never sends a request without
			// stock.
			if (m_Item == null || m_Item.Count <= 0)
				return;
			if (m_ViewType == MarchViewType.MarchSpeed)
			{
				// Asks the server to speed up the march queue with this item and a quantity of 1;
				// the last argument is 0.
				RequestNetManager.SpeedQueue(m_MarchId, QueueType.March, m_Item.Id, 1, 0);
			}
			else if (m_ViewType == MarchViewType.MarchRecall)
			{
				RequestNetManager.MarchRecall(m_MarchId, m_Item.Id,m_Item.ItemId);
			}
		
		}
	}
}
