/*
 * Fills one mail-list row for a resource-collection report. SetData keeps the mail and decodes its
 * Content bytes as a CollectReport. It uses the report's config id to look up the resource field,
 * which gives the row its name and building icon. The reward cells are rebuilt from a template on
 * every call. The coordinates text becomes a link whose handler decodes the stored mail again to
 * jump to that tile, so SetData must run before any click.
 */
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Res;
using Assets.CustomAssets.Scripts.Foundation.UI.TableView;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.View;
using Assets.CustomAssets.Scripts.View.UiManager;
using Com.Albetro.Cod.Protocol;
using CustomAssets.Scripts.View.Ui.MailBoxView;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.MailBoxView
{
	public class CollectionReportCell : TableViewItem
	{
		[SerializeField] protected GameObject NewImg;
		[SerializeField] protected Image       ImagePic;
		[SerializeField] protected Text        NameText;
		[SerializeField] protected Text        PositionText;
		[SerializeField] protected Text        DateText;

		[SerializeField] protected CollectionReportCellItem RewardItem;

		[SerializeField] protected RectTransform GridGroupContent;
		[SerializeField] protected RectTransform VerticalContent;

		/// <summary>
		/// Mail last passed to SetData; OnLinkClick reads it again and GetData returns it.
		/// </summary>
		private ProtoMailInfo m_Pmi;

		/// <summary>
		/// Reward cells created by the previous SetRewardList call, kept so the next call can
		/// destroy them.
		/// </summary>
		private readonly List<CollectionReportCellItem> m_RewardList = new List<CollectionReportCellItem>();

		public void SetData(ProtoMailInfo pmi)
		{
			m_Pmi = pmi;

			NewImg.gameObject.SetActive(!m_Pmi.IsRead);

			var report = CollectReport.Parser.ParseFrom(pmi.Content);

			var item = GdsManager.Instance.GetGds<GdsResourceField>().GetItemById(report.ConfigId);

			// CreateTime is divided by 1000 before formatting, so it is taken as milliseconds and
			// passed on as seconds.
			DateText.text     = CommonUtils.TimeFormatYYYY_M_D_H_M(pmi.CreateTime / 1000);
			NameText.text     = LangUtil.GetString(item.Name);
			PositionText.text = "(" + report.TileCoordinate.X + "," + report.TileCoordinate.Z + ")";
			SetRewardList(report.Rewards);
			CODUtil.CreateLink(PositionText, OnLinkClick);
			// Any resource type not named in the switch keeps this grassland icon.
			var tSpriteName = "icon_grassland";
			switch ((ResourceType)item.ResourceType)
			{
				case ResourceType.Can:
					tSpriteName = "icon_FoodManufacturer";
					break;
				case ResourceType.Oil:
					tSpriteName = "icon_refinery";
					break;
				case ResourceType.Steel:
					tSpriteName = "icon_SteelPlant";
					break;
				case ResourceType.Tombarthite:
					tSpriteName = "icon_tombarthite";
					break;
			}

			var path = FileUtil.GetFileFullPath(tSpriteName);
			ImagePic.sprite = Foundation.Res.Assets.Load<Sprite>(path);
		}

		private void OnLinkClick()
		{
			CODWindowManager.Instance.CloseAllPopup();
			CODWindowManager.Instance.CloseWindow(UiViewEnum.MailListView);
			var report                 = CollectReport.Parser.ParseFrom(m_Pmi.Content);
			var tTilepoint = new TilePoint(report.TileCoordinate.X, report.TileCoordinate.Z);
			CommonViewUtil.GotoWorldPoint(tTilepoint);
		}

		public ProtoMailInfo GetData()
		{
			return m_Pmi;
		}


		public void SetRewardList(Google.Protobuf.Collections.RepeatedField<RewardInfo> list)
		{
			// Both containers are hidden first, so only the one chosen below is shown.
			VerticalContent.gameObject.SetActive(false);
			GridGroupContent.gameObject.SetActive(false);

			foreach (var item in m_RewardList)
			{
				Object.Destroy(item.gameObject);
			}

			m_RewardList.Clear();
			// Exactly one reward goes into the vertical container. Any other count, zero included,
			// uses the grid, which stays empty when there are no rewards.
			if (list.Count == 1)
			{
				VerticalContent.gameObject.SetActive(true);
				var reward     = list[0];
				var cell = RewardItem.AddChildAsLastSibling <CollectionReportCellItem> (VerticalContent);
				cell.setData(reward);
				m_RewardList.Add(cell);
			}
			else
			{
				GridGroupContent.gameObject.SetActive(true);
				foreach (var reward in list)
				{
					var cell = RewardItem.AddChildAsLastSibling<CollectionReportCellItem>(GridGroupContent);
					cell.setData(reward);
					m_RewardList.Add(cell);
				}
			}
		}
	}
}
