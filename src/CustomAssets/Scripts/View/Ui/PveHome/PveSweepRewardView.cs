/*
 * Shows a list of sweep rewards as item cells with a title, close and OK buttons that both just
 * close, and an optional retry button. Each refresh destroys the cells it built last time and
 * rebuilds one per reward from the model view's data, so the cells match the current reward list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.UI;
using CustomAssets.Scripts.ModelView.Ui.PveHome;
using CustomAssets.Scripts.View.Ui.BackPackView;
using Com.Albetro.Cod.Protocol;


namespace CustomAssets.Scripts.View.Ui.PveHome
{
	public class PveSweepRewardView : Window<PveSweepRewardModelView>
	{
		[SerializeField] protected Button CloseBtn;
		[SerializeField] protected Button TryBtn;
		[SerializeField] protected Button OkBtn;
		[SerializeField] protected Text TryTxt;
		[SerializeField] protected Text TitleTxt;
		[SerializeField] protected RectTransform ItemBox;
		[SerializeField] protected ItemRect Item;


		/// <summary>
		/// Cells created by the last Refresh, kept so the next one can destroy them before
		/// rebuilding.
		/// </summary>
		private readonly List<ItemRect> _list = new List<ItemRect>();
		private void Start()
		{
			CloseBtn.onClick.AddListener(OnCloseClick);
			OkBtn.onClick.AddListener(OnCloseClick);
			TryBtn.onClick.AddListener(OnTryClick);
		}

		private void OnTryClick()
		{
			// The window is closed before the retry action is invoked; if no action is set, the
			// button only closes.
			Close(WindowAni.CloseAniNone, null);
			if (ModelView.ComData.Btn1Action != null)
			{
				ModelView.ComData.Btn1Action();
			}
		}

		private void OnCloseClick()
		{
			Close(WindowAni.CloseAniNone, null);
		}
		protected override void Refresh(object dataChangedInfos = null)
		{
			TitleTxt.text = ModelView.ComData.Title;
			// The retry button is shown only when a retry action exists, with its label taken from
			// the model data.
			if (ModelView.ComData.Btn1Action == null)
			{
				TryBtn.gameObject.SetActive(false);
			}
			else
			{
				TryBtn.gameObject.SetActive(true);
				TryTxt.text = ModelView.ComData.Btn1TextValue;
			}


			foreach (ItemRect rect in _list)
			{
				Destroy(rect.gameObject);
			}

			_list.Clear();

			foreach (RewardInfo info in ModelView.ComData.List)
			{
				ItemRect newRect = Item.AddChildAsLastSibling(ItemBox);
				// Cells are drawn at 0.53 scale on every axis.
				newRect.transform.localScale = Vector3.one * 0.53f;
				newRect.SetNew(false);
				switch (info.RewardType)
				{
					case RewardType.Resource:
					case RewardType.Item:
						newRect.SetItemId(info.Id);
						newRect.SetNum(info.Value);
						break;
					// Weapon rewards show the icon and rarity of their first weapon, and the count.
					// Reward types not listed get a cell with neither set.
					case RewardType.Weapon:
						if (info.Weapon.Count > 0 && info.Weapon[0].getWeaponBasic() != null)
						{
							newRect.SetWeaponData(info.Weapon[0].getCurrentQuality(), info.Weapon[0].getWeaponBasic().IconName);
						}
						newRect.SetNum(info.Value);
						break;
					case RewardType.Hero:
						newRect.SetHeroListId(info.Id);
						newRect.SetNum(info.Value);
						break;
				}


				_list.Add(newRect);
			}
		}
	}
}
