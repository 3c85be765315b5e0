/*
 * Drives one gacha pool panel. SetData stores the pool's cost row and shows its single and multi
 * draw prices. SetLoadData stores the server's panel response and, when that response reports a
 * free draw, starts a once-per-second countdown. The draw buttons compare the player's pay
 * currency with the price and either send a ReqItemLottery or show a shortage message; the reply
 * becomes GaChaShowResultData, with a ready-made draw-again request, and opens in the result
 * window. SetData must run before any draw click, because those handlers read _currentData.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Network.Socket;
using Assets.CustomAssets.Scripts.Foundation.Res;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Model.Tip;
using Assets.CustomAssets.Scripts.View.UiManager;
using Com.Albetro.Cod.Protocol;
using CustomAssets.Scripts.ModelView.Ui.GaCha;
using UFramework;
using UnityEngine;
using UnityEngine.UI;
using CODUtil = Assets.CustomAssets.Scripts.Model.CODUtil;

namespace CustomAssets.Scripts.View.Ui.GaCha
{
    public class GachaContent : MonoBehaviour
    {
        [SerializeField]
        protected Button InfoBtn;

        [SerializeField]
        protected Button SingleBtn;

        [SerializeField]
        protected Button TenBtn;

        [SerializeField]
        protected Text TimeTxt;

        [SerializeField]
        protected Text OneTimesTxt;

        [SerializeField]
        protected Text TenTimesTxt;

        /// <summary>
        /// Time left until the next free draw, recomputed on each countdown tick.
        /// </summary>
        private int _waitTime;
        private LuckyCost _currentData;
        /// <summary>
        /// SetData resets this to null and SetLoadData fills it; the info button does nothing while
        /// it is null.
        /// </summary>
        private ResOpenRecruitPanel _rrp;

        private void Start()
        {
            this.InfoBtn.onClick.AddListener(OnInfoClick);
            this.SingleBtn.onClick.AddListener(OnSingleClick);
            this.TenBtn.onClick.AddListener(OnTenClick);

            if (TimeTxt != null)
            {
                TimeTxt.text = string.Empty;
            }
        }

        protected void OnDisable()
        {
            // The countdown is stopped by name, so the string must match the UpdateTimeTxt method;
            // only SetLoadData starts it again.
            this.CancelInvoke("UpdateTimeTxt");
        }

        private void OnInfoClick()
        {
            if (_rrp == null)
            {
                return;
            }
            GaChaShowResultData data = new GaChaShowResultData();
            // ShowType 1 marks the pool's reward listing; MsgBack uses 2 and 3 for draw results.
            data.ShowType = 1;
            data.LotterList = _rrp.Rewards;
            CODWindowManager.Instance.Open(UiViewEnum.GaChaShowResultView, data, WindowLayer.Window, WindowAni.DefaultOpen);
        }

        private void OnSingleClick()
        {
            //钻石
            long hasNum = 0;
            // Only the pay currency is read from the player. For any other cost type hasNum stays
            // 0, so the draw goes ahead only when CostValue is 0 or less; with pay currency, a
            // balance of 500 and a cost of 300 sends the request.
            switch (_currentData.CostType)
            {
                case (int)CurrencyType.PayCurrency:
                    hasNum = PlayerModel.PlayerData.RechargeCurrency;
                    break;
                default:
                    break;
            }
            if (hasNum >= _currentData.CostValue)
            {
                SingleClickSure();
            }
            else
            {
                // The message box has a single confirm button whose action does nothing.
                var data = new MessageBoxInfo
                {
                    Contents = LangUtil.GetString("UI_Warning_Text_ShortofHC"),
                    ConfirmText = LangUtil.GetString("UI_Common_Confirm"),
                    ConfirnAction = Empty
                };
                MessageBoxManager.Show(data);
            }

        }

        private void SingleClickSure()
        {
            ReqItemLottery rhl = new ReqItemLottery();
            rhl.LotteryPoolId = _currentData.Id;
            // Times 1 asks for a single draw; MsgBack handles the reply.
            rhl.Times = 1;
            NoObjSingleton<PomeloClient>.Instance.Request(CmdWrapper.Types.CmdType.ReqItemLottery, rhl, MsgBack);
        }

        private void OnTenClick()
        {
            //钻石
            long hasNum = 0;
            switch (_currentData.CostType)
            {
                case (int)CurrencyType.PayCurrency:
                    hasNum = PlayerModel.PlayerData.RechargeCurrency;
                    break;
                default:
                    break;
            }
            // Same check as OnSingleClick but against CostValue10; for example, needing 2,800
            // while holding 2,500 shows the shortage message.
            if (hasNum >= _currentData.CostValue10)
            {
                TenClickSure();
            }
            else
            {
                var data = new MessageBoxInfo
                {
                    Contents = LangUtil.GetString("UI_Warning_Text_ShortofHC"),
                    ConfirmText = LangUtil.GetString("UI_Common_Confirm"),
                    ConfirnAction = Empty
                };
                MessageBoxManager.Show(data);
            }
        }

        private void Empty()
        {

        }

        private void TenClickSure()
        {
            ReqItemLottery rhl = new ReqItemLottery();
            rhl.LotteryPoolId = _currentData.Id;
            // Sends Times 2, the same value MsgBack stores in its multi-draw again request.
            rhl.Times = 2;
            NoObjSingleton<PomeloClient>.Instance.Request(CmdWrapper.Types.CmdType.ReqItemLottery, rhl, MsgBack);
        }

        private void MsgBack(byte[] data)
        {
            ResItemLottery rl = ResItemLottery.Parser.ParseFrom(data);
            var result = new GaChaShowResultData();
            // Exactly one lottery entry is handled as a single draw. Any other count, including
            // zero, gets ShowType 3, the CostValue10 price and a Times 2 repeat request.
            if (rl.LotteryInfo.Count == 1)
            {
                result.ShowType = 2;
                result.AgainDiamond = _currentData.CostValue;
                result.AgainText = LangUtil.GetString("UI_Lucky_Button_1drawagain");
                ReqItemLottery rhl = new ReqItemLottery();
                rhl.LotteryPoolId = _currentData.Id;
                rhl.Times = 1;
                result.Rhl = rhl;
            }
            else
            {
                result.ShowType = 3;
                result.AgainDiamond = _currentData.CostValue10;
                result.AgainText = LangUtil.GetString("UI_Lucky_Button_10drawagain");
                ReqItemLottery rhl = new ReqItemLottery();
                rhl.LotteryPoolId = _currentData.Id;
                rhl.Times = 2;
                result.Rhl = rhl;
            }
            result.LotterList = rl.LotteryInfo;

            CODWindowManager.Instance.Open(UiViewEnum.GaChaShowResultView, result, WindowLayer.Window, WindowAni.DefaultOpen);
        }

        private void UpdateTimeTxt()
        {
            // Server time is divided by 1000 and truncated to an int before comparison with
            // NextFreeTime. A difference of 3725 is passed to FormatTimeFromSeconds as the
            // remaining wait and wrapped in a colour tag.
            double time = Utility.GetServerTime() / 1000;
            int t = (int)time;
            if (_rrp.NextFreeTime > t)
            {
                _waitTime = _rrp.NextFreeTime - t;
                if (TimeTxt != null)
                {
                    TimeTxt.text = LangUtil.GetString("UI_Lucky_Text_Freetime", "<color=#fb7800>" + Utility.FormatTimeFromSeconds(_waitTime) + "</color>");
                }
            }
            else
            {
                // Once the free time has arrived, the text switches to the free label and the
                // repeating call cancels itself.
                if (TimeTxt != null)
                {
                    TimeTxt.text = LangUtil.GetString("UI_Lucky_Button_Free");
                }
                CancelInvoke("UpdateTimeTxt");
            }
        }

        public void SetData(LuckyCost value)
        {
            _currentData = value;
            _rrp = null;
            // The "n0" format gives no decimals and the current culture's group separators, for
            // example "2,800".
            OneTimesTxt.text = _currentData.CostValue.ToString("n0");
            TenTimesTxt.text = _currentData.CostValue10.ToString("n0");
        }

        public void SetLoadData(ResOpenRecruitPanel rrp)
        {
            _rrp = rrp;

            if (_rrp.IsHasFreeTime == 1)
            {
                // The first tick runs at once and then every second, until the free time arrives
                // or the component is disabled.
                this.InvokeRepeating("UpdateTimeTxt", 0.0f, 1.0f);
            }
            else
            {
                if (TimeTxt != null)
                {
                    TimeTxt.text = string.Empty;
                }
            }
        }
    }
}
