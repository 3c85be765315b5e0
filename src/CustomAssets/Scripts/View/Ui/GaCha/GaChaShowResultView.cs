/*
 * Shows the cards from a gacha draw in a scrolling grid and lets the player draw again with the
 * same request. Refresh rebuilds the grid from ModelView.ResultData and picks list or draw-result
 * mode by ShowType. The again button checks the player's recharge currency and sends the stored
 * Rhl request; MsgBack then replaces LotterList with the server's answer and rebuilds the grid.
 * Both rebuild paths call ClearCard first and record each new card in CardList, so the next
 * rebuild destroys exactly the cards this view created.
 */
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.Network.Socket;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Model.Tip;
using CustomAssets.Scripts.ModelView.Ui.GaCha;
using UFramework;
using Com.Albetro.Cod.Protocol;
using UnityEngine;
using UnityEngine.UI;
using CmdType = Com.Albetro.Cod.Protocol.CmdWrapper.Types.CmdType;

namespace CustomAssets.Scripts.View.Ui.GaCha
{
    /// <summary>
    /// 抽卡结果页面
    /// 
    /// </summary>
    public class GaChaShowResultView : Window<GaChaShowResultModelView>
    {
        
        [SerializeField] protected Button BackBtn;
        [SerializeField] protected ScrollRect Scroll;
        [SerializeField] protected GaChaItemCard Item;
        [SerializeField] protected Button AgainBtn;   
        [SerializeField] protected Text AgainText;  
        [SerializeField] protected Text AgainDiamond;   
        [SerializeField] protected Text TitleText;
        
        /// <summary>
        /// Cards created by this view under Scroll.content; ClearCard destroys only the cards
        /// listed here.
        /// </summary>
        private readonly List<GaChaItemCard> CardList=new List<GaChaItemCard>();
        protected override void Refresh(object dataChangedInfos = null)
        {
            ShowList();
        }

        private void Start()
        {
            BackBtn.onClick.AddListener(OnBackClick);
            AgainBtn.onClick.AddListener(OnAgainClick);
        }

        /// <summary>
        /// 返回
        /// </summary>
        private void OnBackClick()
        {
            Close(WindowAni.CloseAniNone);
        }

        /// <summary>
        /// 再次抽卡
        /// </summary>
        private void OnAgainClick()
        {
            // Again works only when a request was kept from an earlier draw; with Rhl null the
            // click does nothing.
            if (ModelView.ResultData.Rhl!=null)
            {
                long diamond = 0;
                diamond=PlayerModel.PlayerData.RechargeCurrency;
                // The cost is checked on the client before sending: with 300 recharge currency and
                // an AgainDiamond of 280 the request goes out, and with 250 the shortage box is
                // shown instead.
                if (diamond>=ModelView.ResultData.AgainDiamond)
                {
                    NoObjSingleton<PomeloClient>.Instance.Request(CmdType.ReqItemLottery, ModelView.ResultData.Rhl, MsgBack);
                }
                else
                {
                    // Confirm runs Empty, so the box adds no action of its own beyond what the
                    // message box itself does.
                    MessageBoxManager.Show(new MessageBoxInfo
                    {
                        Contents =LangUtil.GetString("UI_Warning_Text_ShortofHC"),
                        ConfirmText =LangUtil.GetString("UI_Common_Confirm"),
                        ConfirnAction = Empty,
                    });
                }
            }
        }

        private void Empty()
        {
        }

        private void MsgBack(byte[] data)
        {
            var msg=ResItemLottery.Parser.ParseFrom(data);
            // The response replaces the stored list, so a later Refresh shows this newest draw.
            ModelView.ResultData.LotterList = msg.LotteryInfo;
            ClearCard();
            int height = 0;
            foreach (var model in ModelView.ResultData.LotterList)
            {
                GaChaItemCard card = Item.AddChildAsLastSibling(Scroll.content);
                card.SetData(model,model.Value);
                CardList.Add(card);
            }

            // Five cards count as one row of 412 units, and at least two rows are kept: 7 cards
            // give ceil(1.4)=2 rows and a height of 824, while 12 cards give 3 rows and 1236.
            height=Mathf.CeilToInt(ModelView.ResultData.LotterList.Count / 5f);
            height = height < 2 ? 2 : height;
            Scroll.content.sizeDelta = new Vector2(0, 412*height);
        }

        private void ShowList()
        {
            ClearCard();
            int heigth = 0;
            // ShowType 1 shows a plain list and hides the again button; any other value is treated
            // as a draw result, with its again label and cost shown.
            if (ModelView.ResultData.ShowType == 1)
            {
                TitleText.text =  LangUtil.GetString("UI_Lucky_Titel_List");
                AgainBtn.gameObject.SetActive(false);
            }
            else
            {
                TitleText.text =  LangUtil.GetString("UI_Lucky_Titel_Drawresult");
                
                AgainBtn.gameObject.SetActive(true);
                AgainText.text =  ModelView.ResultData.AgainText;
                // The n0 format adds group separators and no decimals, so 1500 becomes 1,500 in an
                // English culture.
                AgainDiamond.text = ModelView.ResultData.AgainDiamond.ToString("n0");
            }
            foreach (var model in ModelView.ResultData.LotterList)
            {
                GaChaItemCard card = Item.AddChildAsLastSibling(Scroll.content);
                // Position and scale are reset after parenting so the copy starts at the content
                // origin with unit scale.
                card.transform.localPosition = Vector3.zero;
                card.transform.localScale= Vector3.one;
                card.SetData(model,model.Value);
                CardList.Add(card);
            }
            
            heigth=Mathf.CeilToInt(ModelView.ResultData.LotterList.Count / 5f);
            heigth = heigth < 2 ? 2 : heigth;
            Scroll.content.sizeDelta = new Vector2(0, 412*heigth);
        }

        private void ClearCard()
        {
            foreach (var card in CardList)
            {
                Destroy(card.gameObject);
            }
            CardList.Clear();
        }
    }
}
