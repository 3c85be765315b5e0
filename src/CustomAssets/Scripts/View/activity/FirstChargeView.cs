/*
 * Window for the first-recharge reward. Start fills the title, the rule and one item icon per
 * entry of config 1's drop list, then sets the buy button from the player's first-charge data.
 * Refresh is empty, so the content is set only when Start runs. When the player has been notified
 * as eligible, the buy button sends a claim notification, shows a popup built locally from the
 * same drop list and closes. The other button stores a flag and closes.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.ModelView;
using Assets.CustomAssets.Scripts.Model.Gds;
using UnityEngine;
using UnityEngine.UI;
using CustomAssets.Scripts.ModelView.Ui.Activity;
using System.Collections.Generic;
using CustomAssets.Scripts.View.Ui.BackPackView;
using UFramework;
using Com.Albetro.Cod.Protocol;
using Assets.CustomAssets.Scripts.Foundation.Network.Socket;
using Assets.CustomAssets.Scripts.Model.Player;
using CustomAssets.Scripts.ModelView.Ui.PveHome;
using Assets.CustomAssets.Scripts.View.UiManager;
namespace CustomAssets.Scripts.View.activity
{
  public class FirstChargeView : Window<FirstChargeModelview>
  {
    [SerializeField]
    protected Button BackBtn;

    [SerializeField]
    protected Button DontShowBtn;

    [SerializeField]
    protected Button BuyBtn;

    [SerializeField]
    protected Text BuyTxt;

    [SerializeField]
    protected Text TitleTxt;

    [SerializeField]
    protected Text DesTxt;

    [SerializeField]
    protected ItemRect Rect;

    [SerializeField]
    protected RectTransform ScrollBox;

    void Start()
    {
      BackBtn.onClick.AddListener(OnBackClick);
      DontShowBtn.onClick.AddListener(OnDontClick);
      BuyBtn.onClick.AddListener(OnBuyClick);

      ShowReward();
    }

    void OnDontClick()
    {
      // Persists the choice across sessions; nothing in this window reads it back.
      PlayerPrefs.SetInt("DontShowFirstCharge", 1);
      Close(WindowAni.CloseAniNone);
    }

    private readonly List<ItemRect> _list = new List<ItemRect>();

    #region nav

    void OnBuyClick()
    {
      // Without first-charge data, or before the notify flag is set, the click does nothing even
      // if the button is interactable.
      if(PlayerModel.PlayerData.FirstChargeData != null && PlayerModel.PlayerData.FirstChargeData.IsNotifyPlayer){
        NotifyGetFirstRechargeReward protoData = new NotifyGetFirstRechargeReward();
        // A one-way notification with no reply, so the popup below lists the configured drop, not
        // a server response.
        NoObjSingleton<PomeloClient>.Instance.Notify(
                CmdWrapper.Types.CmdType.NotifyGetFirstRechargeReward, protoData);
        
        CommonRewardData data = new CommonRewardData();
        data.List = new Google.Protobuf.Collections.RepeatedField<RewardInfo>();
        data.Title = LangUtil.GetString("UI_Reward_Title_Reward");
        FirstRecharge conf = GdsManager.Instance.GetGds<GdsFirstRecharge>().GetItemById(1);
        DropShow drop = GdsManager.Instance.GetGds<GdsDropShow>().GetItemById(conf.DropShow);
        // ItemId and Count are parallel lists, so Count needs at least as many entries as ItemId.
        for (int i = 0; i < drop.ItemId.Count; i++)
        {
          RewardInfo info = new RewardInfo();
          info.RewardType = RewardType.Item;
          info.Id = drop.ItemId[i];
          info.Value = drop.Count[i];
          data.List.Add(info);
        }
        
        CODWindowManager.Instance.Open(UiViewEnum.PveSweepRewardView, data,
        WindowLayer.Popup, WindowAni.DefaultOpen);
        // Closes after opening the popup, so only the reward popup remains.
        Close(WindowAni.CloseAniNone);
      }
    }

    private void OnBackClick()
    {
      Close(WindowAni.CloseAniNone);
    }

    #endregion

    protected override void Refresh(object dataChangedInfos = null)
    {
    }
    
    private void ShowReward()
    {
      FirstRecharge conf = GdsManager.Instance.GetGds<GdsFirstRecharge>().GetItemById(1);
      TitleTxt.text = LangUtil.GetString(conf.Title);
      DesTxt.text = LangUtil.GetString(conf.Rule);
      DropShow drop = GdsManager.Instance.GetGds<GdsDropShow>().GetItemById(conf.DropShow);

      // Destroys earlier rows before rebuilding, so running this again does not duplicate icons.
      foreach (var v in _list)
      {
        Destroy(v.gameObject);
      }
      _list.Clear();
      
      for (int i = 0; i < drop.ItemId.Count; i++)
      {
        var rect = Utility.AddChildAsLastSibling(Rect, ScrollBox);
        // Icons are shrunk to 54% of the template's size to fit the box.
        rect.transform.localScale = Vector3.one * 0.54f;
        rect.SetItemId(drop.ItemId[i]);
        rect.SetNum(drop.Count[i]);
        rect.SetNew(false);
        _list.Add(rect);
      }

      // Interactable only when data exists and the reward has not yet been received.
      BuyBtn.interactable = PlayerModel.PlayerData.FirstChargeData == null ? false : !PlayerModel.PlayerData.FirstChargeData.IsReceivedReward;
      // The label reads receive only when data exists and the player has been notified; in every
      // other case it reads recharge.
      BuyTxt.text = PlayerModel.PlayerData.FirstChargeData == null ? LangUtil.GetString("UI_Button_Recharge") : PlayerModel.PlayerData.FirstChargeData.IsNotifyPlayer ? LangUtil.GetString("UI_Button_Receive") : LangUtil.GetString("UI_Button_Recharge");
    }
  }
}
