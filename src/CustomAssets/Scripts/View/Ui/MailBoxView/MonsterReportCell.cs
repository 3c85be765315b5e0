/*
 * Fills one mail-list row for a battle report against a neutral enemy. SetData keeps the mail and
 * decodes its Content as a MonsterReport. From it the row gets the result, the date, the enemy
 * name from the enemy field config, the player's loss counts, and a loot list built from an
 * ItemRect template. Clicking the picture asks the server for a replay of that battle, then stores
 * the mail and battle data in WorldMapData before loading the playback scene. Clicking the
 * coordinates jumps to the tile. Both handlers decode the mail stored by SetData, so it has to run
 * first.
 */
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Network.Socket;
using Assets.CustomAssets.Scripts.Foundation.UI.TableView;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.World;
using Assets.CustomAssets.Scripts.View;
using Assets.CustomAssets.Scripts.View.UiManager;
using Assets.CustomAssets.Scripts.View.Ui.BackPackView;
using Com.Albetro.Cod.Protocol;
using CustomAssets.Scripts.View.Ui.BackPackView;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.MailBoxView
{
	public class MonsterReportCell : TableViewItem
	{
		[SerializeField] protected GameObject NewImg;
		[SerializeField] protected Image       ImagePic;
		[SerializeField] protected Text        NameText;
		[SerializeField] protected Text        BattleResultText;
		[SerializeField] protected Text        BattleDateText;
		[SerializeField] protected Text        PositionText;
		[SerializeField] protected Text        LooText;
		[SerializeField] protected Text        LossText;
		[SerializeField] protected Text        DeadText;
		[SerializeField] protected Text        DeadValueText;
		[SerializeField] protected Text        InvolvedText;
		[SerializeField] protected Text        InvolvedValueText;
		[SerializeField] protected Text        InjuriedText;
		[SerializeField] protected Text        InjuriedValueText;
		[SerializeField] protected Text        SurviveText;
		[SerializeField] protected Text        SurviveValueText;

		[SerializeField] protected ScrollRect Scroll;
		[SerializeField] protected ItemRect   RewardItem;

		/// <summary>
		/// Loot cells made by the last SetLootList call, destroyed at the start of the next one.
		/// </summary>
		private readonly List<ItemRect> m_RewardList = new List<ItemRect>();
		private ProtoMailInfo           m_Pmi;

		private void OnEnable()
		{
			// The replay click comes from a Button component on the picture's object. The listener
			// is added on enable and removed on disable.
			ImagePic.GetComponent<Button>().onClick.AddListener(OnRePlayClick);
		}

		private void OnDisable()
		{
			ImagePic.GetComponent<Button>().onClick.RemoveListener(OnRePlayClick);
		}

		private void OnRePlayClick()
		{
			// With no mail set yet, the click only logs and sends nothing.
			if (m_Pmi != null)
			{
				var report           = MonsterReport.Parser.ParseFrom(m_Pmi.Content);
				var reqPvpReplay     = new ReqPvpReplay();
				reqPvpReplay.BattleId = report.BattleId;
				NoObjSingleton<PomeloClient>.Instance.Request(CmdWrapper.Types.CmdType.ReqPvpReplay, reqPvpReplay, RequestCallback);
			}
			else
			{
				EDebug.Log("mail error");
			}
		}

		/// <summary>
		/// obj is the raw server reply, decoded here as a ReqBattleInfo. Windows are closed and
		/// both values are stored before the scene load, so they are in place when the playback
		/// scene is loaded.
		/// </summary>
		private void RequestCallback(byte[] obj)
		{
			CODWindowManager.Instance.CloseAll();
			NoObjSingleton<WorldMapData>.Instance.CurrentMailData = m_Pmi;
			NoObjSingleton<WorldMapData>.Instance.CurrentPvpData  = ReqBattleInfo.Parser.ParseFrom(obj);
			Singleton<SceneLoadManager>.Instance.LoadScene(SceneStateEnum.PvpPlaybackEnter);
		}

		/// <summary>
		/// The fixed labels are set once in Start; the per-mail values are set in SetData.
		/// </summary>
		private void Start()
		{
			LooText.text     = LangUtil.GetString("IDS_Name_Mail_Neutral_Troop_Loot");
			LossText.text    = LangUtil.GetString("IDS_Name_Mail_Neutral_Troop_Loss");
			DeadText.text    = LangUtil.GetString("IDS_Name_Mail_Neutral_Troop_Dead");
			InvolvedText.text   = LangUtil.GetString("IDS_Name_Mail_Neutral_Troop_Participate");
			InjuriedText.text   = LangUtil.GetString("IDS_Name_Mail_Neutral_Troop_Injury");
			SurviveText.text    = LangUtil.GetString("IDS_Name_Mail_Neutral_Troop_Survive");
		}

		public void SetData(ProtoMailInfo pmi)
		{
			m_Pmi = pmi;

			NewImg.gameObject.SetActive(!m_Pmi.IsRead);

			var report = MonsterReport.Parser.ParseFrom(pmi.Content);
			BattleResultText.text = report.BattleResult ? LangUtil.GetString("IDS_Name_Mail_Neutral_Troop_Win") : LangUtil.GetString("IDS_Name_Mail_Neutral_Troop_Lose");
			// CreateTime is divided by 1000, so it is taken as milliseconds and passed on as
			// seconds.
			BattleDateText.text   = CommonUtils.TimeFormatYYYY_M_D_H_M(pmi.CreateTime / 1000);
			PositionText.text     = "(" + report.TileCoordinate.X + "," + report.TileCoordinate.Z + ")";
			CODUtil.CreateLink(PositionText, OnLinkClick);
			var item = GdsManager.Instance.GetGds<GdsEnemyField>().GetItemById(report.ConfigId);

			NameText.text = LangUtil.GetString(item.Name);
			// The four loss values are written only when the report carries PlayerLoss.
			if (report.PlayerLoss != null)
			{
				DeadValueText.text = report.PlayerLoss.Dead.ToString();
				InvolvedValueText.text = report.PlayerLoss.Involved.ToString();
				InjuriedValueText.text = report.PlayerLoss.Injuried.ToString();
				SurviveValueText.text = report.PlayerLoss.Survive.ToString();
			}
			SetLootList(report.Loot);
		}

		private void OnLinkClick()
		{
			CODWindowManager.Instance.CloseAllPopup();
			CODWindowManager.Instance.CloseWindow(UiViewEnum.MailListView);
			var report                 = MonsterReport.Parser.ParseFrom(m_Pmi.Content);
			var tTilepoint = new TilePoint(report.TileCoordinate.X, report.TileCoordinate.Z);
			CommonViewUtil.GotoWorldPoint(tTilepoint);
		}

		public ProtoMailInfo GetData()
		{
			return m_Pmi;
		}

		public void SetLootList(Google.Protobuf.Collections.RepeatedField<RewardInfo> list)
		{
			foreach (var item in m_RewardList)
			{
				Object.Destroy(item.gameObject);
			}

			m_RewardList.Clear();

			// Scrolling is turned on only for more than five rewards: six rewards enable it, five
			// leave it off.
			if (list.Count > 5)
			{
				Scroll.enabled = true;
			}
			else
			{
				Scroll.enabled = false;
			}

			foreach (var reward in list)
			{
				var itemRect = RewardItem.AddChildAsLastSibling<ItemRect>(Scroll.content);

				// A reward that carries weapons shows only the first weapon, with its current
				// quality and a count of 1. If that weapon config is not found, the cell gets no
				// weapon data. Other rewards show their item id and Value.
				if (reward.Weapon.Count > 0)
				{
					var weapon = GdsManager.Instance.GetGds<GdsWeaponBasic>().GetItemById(reward.Weapon[0].WeaponConfigId);
					if (weapon != null)
					{
						itemRect.SetWeaponData(reward.Weapon[0].getCurrentQuality(), weapon.IconName);
						itemRect.SetNum(1);
					}
				}
				else
				{
					itemRect.SetItemId(reward.Id);
					itemRect.SetNum(reward.Value);
				}

				itemRect.SetNew(false);
				// Each loot cell is scaled to 0.74 of the template's size.
				itemRect.transform.localScale = new Vector3(0.74f, 0.74f, 0.74f);
				m_RewardList.Add(itemRect);
			}
		}
	}
}
