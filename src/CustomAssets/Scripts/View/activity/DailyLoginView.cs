/*
 * Window listing cumulative daily-login rewards. The first Refresh builds one row per entry of
 * login config 1. Each refresh then marks rows within the player's cumulative day count and rows
 * already claimed. Clicking a row sends a claim request for that day, and the reply replaces the
 * player's login data, redraws the rows and opens a reward popup. An external daily update event
 * also triggers a redraw while the window is enabled.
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
using System;
using Com.Albetro.Cod.Protocol;
using Google.Protobuf;
using Google.Protobuf.Collections;
using Assets.CustomAssets.Scripts.Foundation.Network.Socket;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.View.Ui.Mail;
using UFramework;
using CustomAssets.Scripts.ModelView.Ui.PveHome;
using Assets.CustomAssets.Scripts.View.UiManager;

namespace CustomAssets.Scripts.View.activity
{
  public class DailyLoginView : Window<DailyLoginModelView>
  {
    [SerializeField]
    protected Button BackBtn;

    [SerializeField]
    protected Text TimeTxt;

    [SerializeField]
    protected Text TitleTxt;

    [SerializeField]
    protected Text DesTxt;

    [SerializeField]
    protected ScrollRect Scroll;

    [SerializeField]
    protected ActivityDailyRect Rect;

    /// <summary>
    /// Rows in display order, index 0 being day 1. They are built once and reused by later
    /// refreshes.
    /// </summary>
    private readonly List<ActivityDailyRect> _list = new List<ActivityDailyRect>();

    void OnEnable()
    {
      ActivityDailyRect.OnDailyRectClick += OnDailyRectClick;
      EventHelper.DailyEventUpdate+= DailyEventUpdate;
    }

    void OnDisable()
    {
      ActivityDailyRect.OnDailyRectClick -= OnDailyRectClick;
      EventHelper.DailyEventUpdate -= DailyEventUpdate;
    }

    private void DailyEventUpdate()
    {
      UpdateData();
    }

    private void OnDailyRectClick(int index)
    {
      ReqCumulateRec reqCumulateRec = new ReqCumulateRec();
      reqCumulateRec.Day = index;
      // Sends the claim to the server; BackMsg runs when the reply arrives.
      NoObjSingleton<PomeloClient>.Instance.Request(
          CmdWrapper.Types.CmdType.ReqCumulateRec, reqCumulateRec,BackMsg);
    }

    private void BackMsg(byte[] obj)
    {
      ResCumulateRec pmqRes = ResCumulateRec.Parser.ParseFrom(obj);
      // Stores the server's updated login data first, so UpdateData marks the newly claimed day.
      PlayerModel.PlayerData.DailyLoginData = pmqRes.CumulateLoginInfo;
      UpdateData();
      
      CommonRewardData data = new CommonRewardData();
      data.List = new RepeatedField<RewardInfo>();
      data.Title = LangUtil.GetString("UI_Reward_Title_Reward");
      // The empty list created above is replaced by the server's reward list.
      data.List = pmqRes.Rewards;
      CODWindowManager.Instance.Open(UiViewEnum.PveSweepRewardView, data,
      WindowLayer.Popup, WindowAni.DefaultOpen);
    }

    void Start()
    {
      BackBtn.onClick.AddListener(OnBackClick);
    }

    private void OnBackClick()
    {
      Close(WindowAni.CloseAniNone);
    }

    protected override void Refresh(object dataChangedInfos = null)
    {
      FillList();
      UpdateData();
    }

    private void FillList()
    {
      // Rows are created only once; later refreshes only update their state.
      if (_list.Count>0)
      {
        return;
      }
      
      Login7 conf = GdsManager.Instance.GetGds<GdsLogin7>().GetItemById(1);
      TimeTxt.text =string.Empty;
      DesTxt.text = LangUtil.GetString(conf.Rule);
      TitleTxt.text = LangUtil.GetString(conf.Title);
      // Day numbers start at 1.
      int i = 1;
      foreach (var id in conf.DropShow)
      {
        var rect = Utility.AddChildAsLastSibling(Rect, Scroll.content);
        rect.SetData(i,id);
        _list.Add(rect);
        i ++;
      }
      // Each row is taken as 169 units high, so seven rows give a content height of 1183.
      Scroll.content.sizeDelta = new Vector2(0, 169 * _list.Count);
    }

    private void UpdateData()
    {
      var info = PlayerModel.PlayerData.DailyLoginData;
      if (info == null)
      {
        // Without login data, the window closes itself instead of drawing.
        OnBackClick();
        return;
      }

      // Unlocks days 1 through CumulateDay by indexing _list directly, so CumulateDay must not
      // exceed the row count.
      for (int i = 0; i < info.CumulateDay; i++)
      {
        _list[i].SetAble();
      }

      // Claimed days are matched by each row's own index, so their order in RecCumulateDays does
      // not matter.
      foreach (var v in info.RecCumulateDays)
      {
        foreach (var v2 in _list)
        {
          if (v == v2.GetIndex())
          {
            v2.SetGetReward();
            break;
          }
        }
      }
      
    }
  }
}
