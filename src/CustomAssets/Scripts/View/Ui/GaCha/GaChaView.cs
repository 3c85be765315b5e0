/*
 * This is the main gacha screen. It shows the player's gold and recharge currency, fills two pond
 * panels from the LuckyCost table, and asks the server for each pond's panel state. Start loads
 * the table into _alldata, then fills Content with pond 1 and ContentLow with pond 2. Each of
 * these sends ReqOpenRecruitPanel, and its callback passes the parsed ResOpenRecruitPanel to the
 * matching panel. The currency texts are refreshed on each ResourceUpdate event while the window
 * is enabled.
 */
using System;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.Network.Socket;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.ModelView.Ui;
using CustomAssets.Scripts.ModelView.Ui.GaCha;
using Google.Protobuf;
using UFramework;
using Com.Albetro.Cod.Protocol;
using UnityEngine;
using UnityEngine.UI;
using CmdType = Com.Albetro.Cod.Protocol.CmdWrapper.Types.CmdType;

namespace CustomAssets.Scripts.View.Ui.GaCha
{
    /// <summary>
    /// 宠物抽卡UI;
    /// 
    /// 
    /// 
    /// 
    /// 
    /// </summary>
    public class GaChaView : Window<GaChaModelView>
    {
        [SerializeField] protected GachaToggle Tog;
        [SerializeField] protected ScrollRect TogTrans;
        [SerializeField] protected GachaContent Content;
        [SerializeField] protected GachaContent ContentLow;
        [SerializeField] protected Button BackBtn;
        [SerializeField] protected Text GoldTxt;
        [SerializeField] protected Text DiamondTxt;
      
        /// <summary>
        /// 数据
        /// </summary>
        private Dictionary<int, LuckyCost> _alldata;

        private readonly List<GachaToggle> _toglisg=new List<GachaToggle>();

        private void Start()
        {
            BackBtn.onClick.AddListener(OnBackClick);
            if (GoldTxt!=null)
            {
                GoldTxt.text = SetOriginValue(PlayerModel.PlayerData.Gold);
            }
            if (DiamondTxt!=null)
            {
                DiamondTxt.text = SetOriginValue(PlayerModel.PlayerData.RechargeCurrency);
            }
            _alldata=GdsManager.Instance.GetGds<GdsLuckyCost>().GetAllItem();
            SetContent();
            SetContentLow();
        }


        /// <summary>
        /// Subscribing here and unsubscribing in OnDisable keeps one handler while the window is
        /// active. A hidden window therefore stops updating its texts, and re-enabling does not add
        /// a second handler.
        /// </summary>
        protected void OnEnable()
        {
            EventHelper.ResourceUpdate += RefreshResource;
        }

        protected void OnDisable()
        {
            EventHelper.ResourceUpdate -= RefreshResource;
        }
        
        /// <summary>
        /// The push type is ignored; both texts are re-read from PlayerModel on each resource
        /// update.
        /// </summary>
        private void RefreshResource(PushResourceType prt)
        {
            if (this.GoldTxt!=null)
            {
                this.GoldTxt.text = SetOriginValue(PlayerModel.PlayerData.Gold);
            }
            if (this.DiamondTxt!=null)
            {
                this.DiamondTxt.text = SetOriginValue(PlayerModel.PlayerData.RechargeCurrency);
            }
        }
        
        private String SetOriginValue(Int64 value)
        {
            return value.ToString("n0");
        }



        /// <summary>
        /// 获取设置的数据
        /// </summary>
        private void SetContent()
        {
            // The static cost row is shown at once, and the server's panel data is applied later
            // in BackMsg.
            Content.SetData(_alldata[1]);
            ReqOpenRecruitPanel req=new ReqOpenRecruitPanel();
            req.PondId = 1;
            NoObjSingleton<PomeloClient>.Instance.Request(CmdType.ReqOpenRecruitPanel, req,BackMsg);
        }
        
        /// <summary>
        /// 获取设置的数据
        /// </summary>
        private void SetContentLow()
        {
            ContentLow.SetData(_alldata[2]);

            ReqOpenRecruitPanel req=new ReqOpenRecruitPanel();
            req.PondId = 2;
            NoObjSingleton<PomeloClient>.Instance.Request(CmdType.ReqOpenRecruitPanel, req,BackMsgLow);
        }

        /// <summary>
        /// Switching pond reuses the main Content panel and BackMsg, so the answer for the chosen
        /// id replaces what pond 1 had shown.
        /// </summary>
        private void OnGachaToggleOn(int id)
        {
            Content.SetData(_alldata[id]);
            ReqOpenRecruitPanel req=new ReqOpenRecruitPanel();
            req.PondId = id;
            NoObjSingleton<PomeloClient>.Instance.Request(CmdType.ReqOpenRecruitPanel, req,BackMsg);
        }


        private void BackMsg(byte[]data)
        {
            var msg = ResOpenRecruitPanel.Parser.ParseFrom(data);
            Content.SetLoadData(msg);
        }

        private void BackMsgLow(byte[]data)
        {
            var msg = ResOpenRecruitPanel.Parser.ParseFrom(data);
            // ContentLow is checked because the answer arrives later; Unity's null test is also
            // true once the object has been destroyed.
            if (this.ContentLow!=null)
            {
                ContentLow.SetLoadData(msg);
            }
        }
        private void OnBackClick()
        {
            Close(WindowAni.CloseAniNone);
        }


        protected override void Refresh(object dataChangedInfos = null)
        {
            
        }
    }
}
