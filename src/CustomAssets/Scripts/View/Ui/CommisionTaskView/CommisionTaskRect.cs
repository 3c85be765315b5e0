/*
 * Draws one commission card and drives its server actions. SetData stores the CommissionInfo,
 * fills icon, name, rarity, duration, rewards and hero-type icons from five config tables, then
 * shows either the not-started panel or the in-progress panel with a once-per-second countdown.
 * The buttons send refresh, speed-up and collect requests through PomeloClient, and start opens a
 * hero-selection window. Each response handler writes its result back into PlayerModel.PlayerData,
 * and only the speed-up handler also redraws this card by calling SetData. The countdown is
 * started and stopped through Utility, so this card stops it itself in OnDisable and before each
 * restart.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Network.Socket;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using CustomAssets.Scripts.View.Ui.BackPackView;
using Assets.CustomAssets.Scripts.View.UiManager;
using Com.Albetro.Cod.Protocol;
using CustomAssets.Scripts.ModelView.Ui.BackPack;
using CustomAssets.Scripts.ModelView.Ui.PveHome;
using UFramework;
using UnityEngine;
using UnityEngine.UI;
using CommonButton = Assets.CustomAssets.Scripts.View.Ui.Components.CommonButton;
using Utility = Assets.CustomAssets.Scripts.Foundation.Common.Utility;
using ResourceType = Com.Albetro.Cod.Protocol.ResourceType;
namespace CustomAssets.Scripts.View.Ui.CommisionTaskView
{
    public class CommisionTaskRect:MonoBehaviour
    {
        //任务稀有度素材
        [SerializeField] [Header("图片素材")] protected CommisionRareImg[] Rares;
        [SerializeField][Header("流程面板")][Space]protected GameObject UndoObj;
        [SerializeField] protected GameObject UndoUnSelectObj;
        [SerializeField] protected GameObject UndoSelectObj;
        [SerializeField] protected GameObject DoingObj;

        [SerializeField] [Header("共有")][Space]protected Image TaskImg;
        [SerializeField] protected Image RareImg;
        [SerializeField] protected Button RefleshBtn;

        [SerializeField] [Header("未选择")][Space]protected Text UnSelectNameTxt;
        [SerializeField] protected Button UnSelectBtn;
        
        [SerializeField] [Header("已选择")][Space]protected Text SelectNameTxt;
        [SerializeField] protected Image[] HeroTypes;
        [SerializeField] protected Text EnagyTxt;
        [SerializeField] protected Text MoneyTxt;
        [SerializeField] protected Text DiaTxt;
        [SerializeField] protected RectTransform ItemBox;
        [SerializeField] protected ItemRect Item;
        [SerializeField] protected Text TimeTxt;
        [SerializeField] protected Button StartBtn;

        [SerializeField] [Header("进行中")][Space]protected Text DoingNameTxt;
        [SerializeField] protected Text CountDownTxt;
        [SerializeField] protected Slider CountDownBar;
        [SerializeField] protected Button GetBtn;
        [SerializeField] protected Button SpeedBtn;
        /// <summary>
        /// Set only by SetData and read by every button handler, so SetData must run before any
        /// button can be used.
        /// </summary>
        private CommissionInfo _ci;

        private Coroutine _countdown=null;
        /// <summary>
        /// Remaining seconds in the running task, decreased by one on each countdown tick.
        /// </summary>
        private int _counttime;
        /// <summary>
        /// Remaining seconds captured when SetData ran, used as the denominator of the progress
        /// bar.
        /// </summary>
        private int _countTotalTime;

        private bool _isCom;
        /// <summary>
        /// Reward item views built by RefleshReward; they are destroyed and rebuilt on each call so
        /// repeated SetData does not stack items.
        /// </summary>
        private readonly List<ItemRect> _rewardlist=new List<ItemRect>();

        /// <summary>
        /// Nothing restarts the countdown on re-enable, so it runs again only when SetData is next
        /// called.
        /// </summary>
        private void OnDisable()
        {
            if (_countdown != null)
            {
                Utility.UtilityStopCoroutine(_countdown);
            }
        }

        /// <summary>
        /// Listeners are added once here rather than on enable, so they stay in place across
        /// disable/enable cycles.
        /// </summary>
        private void Start()
        {
            RefleshBtn.onClick.AddListener(OnRefleshClick);
            UnSelectBtn.onClick.AddListener(OnUnSelectClick);
            StartBtn.onClick.AddListener(OnStartClick);
            SpeedBtn.onClick.AddListener(OnSpeedClick);
            GetBtn.onClick.AddListener(OnGetClick);
        }

        private void OnGetClick()
        {
            var req = new ReqReceiveCommissionReward();
            req.EntityId = _ci.EntityId;
            NoObjSingleton<PomeloClient>.Instance.Request(CmdWrapper.Types.CmdType.ReqReceiveCommissionReward, req,
                GetBackMsg);
            
        }

        /// <summary>
        /// Opens the reward window with the rewards sent by the server under a localized title,
        /// then removes this commission from the player data.
        /// </summary>
        private void GetBackMsg(byte[] data)
        {
            var msg = ResReceiveCommissionReward.Parser.ParseFrom(data);
            var rewards = new CommonRewardData();
            rewards.List= new Google.Protobuf.Collections.RepeatedField<RewardInfo>();
            rewards.Title = LangUtil.GetString("UI_Reward_Title_Reward");
            rewards.List = msg.Rewards;
            CODWindowManager.Instance.Open(UiViewEnum.PveSweepRewardView, rewards);
            PlayerModel.PlayerData.DelCommissionData(_ci);
        }

        /// <summary>
        /// FinishTime is divided by 1000 to get seconds. StartTime is the finish minus the
        /// configured duration. For example, FinishTime 1,700,000,000,000 and Time 3600 give
        /// EndTime 1,700,000,000 and StartTime 1,699,996,400. TotalTime gets the same value as
        /// EndTime.
        /// </summary>
        private void OnSpeedClick()
        {
            var config = GdsManager.Instance.GetGds<GdsCommissionTime>()
                .GetItemById(_ci.CommissionTimeConfigId);
            ItemSpeedOpen data = new ItemSpeedOpen();
            data.EndTime = (int) (_ci.FinishTime / 1000);
            data.StartTime = (int) (_ci.FinishTime / 1000)- config.Time;
            data.TotalTime = (int)( _ci.FinishTime / 1000);
            data.Speedtype = SpeedType.Commision;
            // The speed-up window calls SendSpeed back with the resource the player picked.
            data.CommisionSendMsg = SendSpeed;
            data.Sender = SpeedUpSender.Commision;
            var list=new List<ItemSpeedOpen>();
            list.Add(data);
            CODWindowManager.Instance.Open(UiViewEnum.ItemSpeedUpView, list);
        }

        /// <summary>
        /// IsUseCurrency is 1 only for ResourceType.Currency and 0 otherwise. The item entity id
        /// and count are passed through unchanged.
        /// </summary>
        private void SendSpeed(ResourceType type, long id, int num)
        {
            var req = new ReqSpeedCommission();
            req.EntityId = _ci.EntityId;
            req.IsUseCurrency = type == ResourceType.Currency ? 1 : 0;
            req.ItemEntityId = id;
            req.Num = num;
            req.Type = type;
            NoObjSingleton<PomeloClient>.Instance.Request(CmdWrapper.Types.CmdType.ReqSpeedCommission, req,
                SpeedBackMsg);
        }

        /// <summary>
        /// The updated info is stored first and then redrawn, so SetData recomputes the remaining
        /// time and restarts the countdown from the new finish time.
        /// </summary>
        private void SpeedBackMsg(byte[] data)
        {
            var msg = ResSpeedCommission.Parser.ParseFrom(data);
            PlayerModel.PlayerData.UpdateCommisionInfo(msg.CommissionInfo, _ci);
            SetData(msg.CommissionInfo);
        }

        private void OnRefleshClick()
        {
            var req = new ReqRefreshCommission();
            req.EntityId = _ci.EntityId;
            NoObjSingleton<PomeloClient>.Instance.Request(CmdWrapper.Types.CmdType.ReqRefreshCommission, req, BackMsg);
        }

        /// <summary>
        /// Unlike SpeedBackMsg, this stores the refreshed info without calling SetData itself.
        /// </summary>
        private void BackMsg(byte[] obj)
        {
            var msg = ResRefreshCommission.Parser.ParseFrom(obj);
            PlayerModel.PlayerData.UpdateCommisionInfo(msg.CommissionInfo,_ci, true);

        }

        /// <summary>
        /// Switches the not-started panel from its unselected view to its selected view. Only the
        /// display changes and no request is sent.
        /// </summary>
        private void OnUnSelectClick()
        {
            UndoUnSelectObj.SetActive(false);
            UndoSelectObj.SetActive(true);
        }

        private void OnStartClick()
        {
            CODWindowManager.Instance.Open(UiViewEnum.CommisionTaskHeroSelectView,_ci);
        }

        /// <summary>
        /// A commission with at least one assigned hero counts as in progress; otherwise it is
        /// treated as not started.
        /// </summary>
        public void SetData(CommissionInfo ci)
        {
            _ci = ci;
            RefleshGdsData();
            if (ci.HeroEntityId.Count > 0)
            {
                //进行中
                UndoObj.SetActive(false);
                DoingObj.SetActive(true);
                // Both times are divided as milliseconds and the result truncates to whole
                // seconds, so 90,500 ms remaining gives 90.
                _counttime =(int) ((_ci.FinishTime-Utility.GetServerTime())/1000);
                // The total equals the remaining time at this moment, so the bar measures progress
                // since SetData rather than since the task began.
                _countTotalTime = _counttime;
                StartCountDown();
            }
            else
            {
                //未开始
                UndoObj.SetActive(true);
                DoingObj.SetActive(false);

                // Each not-started redraw resets to the unselected view, even if the player had
                // opened the selected view.
                UndoUnSelectObj.SetActive(true);
                UndoSelectObj.SetActive(false);

            }
        }
        
        /// <summary>
        /// Reads five config rows by the ids stored in _ci, then fills the shared fields, time,
        /// rewards and hero types in that order.
        /// </summary>
        private void RefleshGdsData()
        {
            var taskconfig = GdsManager.Instance.GetGds<GdsCommission>()
                .GetItemById(_ci.CommissionConfigId);
            var herodonifg= GdsManager.Instance.GetGds<GdsCommissionHero>()
                .GetItemById(_ci.CommissionHeroConfigId);
            var timeconfig = GdsManager.Instance.GetGds<GdsCommissionTime>()
                .GetItemById(_ci.CommissionTimeConfigId);
            var rewardconfig = GdsManager.Instance.GetGds<GdsCommissionReward>()
                .GetItemById(_ci.CommissionRewardConfigId);
            var extrarewardconfig = GdsManager.Instance.GetGds<GdsCommissionExtraReward>()
                .GetItemById(_ci.CommissionExtraRewardConfigId);
            //ICON
            TaskImg.sprite = CODUtil.GetCommissionSpriteByName(taskconfig.Icon);
            //名字
            DoingNameTxt.text = (LangUtil.GetString(taskconfig.Name));
            // All three panels show the same localized task name.
            UnSelectNameTxt.text = DoingNameTxt.text;
            SelectNameTxt.text = DoingNameTxt.text;
            //稀有度
            foreach (var rareImg in Rares)
            {
                // The loop does not stop at the first match, so the last entry with a matching Id
                // wins. If no entry matches, RareImg keeps its previous sprite.
                if (rareImg.Id == taskconfig.Rare)
                {
                    RareImg.sprite = rareImg.Spr;
                }
            }
            //时间
            RefleshTime(timeconfig);
            //奖励
            RefleshReward(rewardconfig,extrarewardconfig);
            //职业英雄
            RefleshHeroType(herodonifg);

        }

        /// <summary>
        /// Expands the per-type hero counts into at most three slots in type order. For example,
        /// HeroType1 = 2 and HeroType3 = 1 give [1, 1, 3]. Unfilled slots stay 0, and the four
        /// counts must sum to at most 3 to fit the array.
        /// </summary>
        private void RefleshHeroType(CommissionHero heroconfig)
        {
            int index = 0;
            var typelist = new int[3];
            if (heroconfig.HeroType1 != 0)
            {
                for (int i = 0; i < heroconfig.HeroType1; i++)
                {
                    typelist[index] = 1;
                    index++;
                }
            }
            if (heroconfig.HeroType2 != 0)
            {
                for (int i = 0; i < heroconfig.HeroType2; i++)
                {
                    typelist[index] = 2;
                    index++;
                }
            }
            if (heroconfig.HeroType3 != 0)
            {
                for (int i = 0; i < heroconfig.HeroType3; i++)
                {
                    typelist[index] = 3;
                    index++;
                }
            }
            if (heroconfig.HeroType4 != 0)
            {
                for (int i = 0; i < heroconfig.HeroType4; i++)
                {
                    typelist[index] = 4;
                    index++;
                }
            }
            // Each HeroTypes image takes the slot at its own index, so there must be no more than
            // three images; an empty slot passes type 0.
            for (int i = 0; i < HeroTypes.Length; i++)
            {
                HeroTypes[i].sprite = CODUtil.GetHeroTypeSpriteByType(typelist[i], true);
                HeroTypes[i].SetNativeSize();
            }
        }

        /// <summary>
        /// Merges the base and extra drop-show lists into one item list. Counts are added when an
        /// item id appears in both; for example, base 1001 ×5 plus extra 1001 ×2 shows 7. Extra
        /// items absent from the base list are not shown.
        /// </summary>
        private void RefleshReward(CommissionReward rewardconfig, CommissionExtraReward extrarewardconfig)
        {
            var rewardshowconfig = GdsManager.Instance.GetGds<GdsDropShow>()
                .GetItemById(rewardconfig.DropShowId);
            var extraconfig = GdsManager.Instance.GetGds<GdsDropShow>()
                .GetItemById(extrarewardconfig.DropShowId);
            // These three texts are set to "+0" here, and nothing in this method fills them from
            // the reward data.
            EnagyTxt.text = ("+0");
            MoneyTxt.text = ("+0");
            DiaTxt.text = ("+0");
            var itemidlist=new List<int>();
            var itemcountlist = new List<int>();
            for (int i = 0; i < rewardshowconfig.ItemId.Count; i++)
            {
                var hasExtra = false;
                for (int j = 0; j < extraconfig.ItemId.Count; j++)
                {
                    if (extraconfig.ItemId[j] == rewardshowconfig.ItemId[i])
                    {
                        itemidlist.Add(rewardshowconfig.ItemId[i]);
                        itemcountlist.Add(rewardshowconfig.Count[i]+extraconfig.Count[j]);
                        hasExtra = true;
                        break;
                    }
                }

                if (hasExtra==false)
                {
                    itemidlist.Add(rewardshowconfig.ItemId[i]);
                    itemcountlist.Add(rewardshowconfig.Count[i]);
                }
            }
            foreach (var v in _rewardlist)
            {
                Destroy(v.gameObject);
            }
            _rewardlist.Clear();
            for (int i = 0; i < itemidlist.Count; i++)
            {
                // Clones the template Item under ItemBox at half scale, in the order of the merged
                // list.
                var it = Item.AddChildAsLastSibling(ItemBox); 
                it.transform.localScale=Vector3.one*0.5f;
                it.SetItemId(itemidlist[i]);
                it.SetNum(itemcountlist[i]);
                it.SetNew(false);
                _rewardlist.Add(it);
            }
        }

        private void RefleshTime(CommissionTime timeconfig)
        {
            // Shows the configured duration, not the time remaining.
            TimeTxt.text =(Utility.FormatTimeFromSeconds(timeconfig.Time)) ;
        }
        private void StartCountDown()
        {
            // Stopping the previous coroutine first keeps exactly one countdown running per card.
            if (_countdown != null)
            {
                Utility.UtilityStopCoroutine(_countdown);
            }
            _countdown=Utility.UtilityStartCoroutine(CountDown());
        }
        private IEnumerator CountDown()
        {
            // Never exits on its own; it keeps ticking after zero until stopped.
            while (true)
            {
                RefleshDoingTime();
                yield return new WaitForSeconds(1);
            }
            
        }
        private void RefleshDoingTime()
        {
            // Decreases before displaying, so the first tick shows one second less than SetData
            // computed.
            _counttime--;
            CountDownTxt.text = Utility.FormatTimeFromSeconds(_counttime);
            // Fills from 0 toward 1. For example, with a total of 100 and 75 remaining, the value
            // is 1 − 0.75 = 0.25.
            CountDownBar.value=(1 - (float)_counttime / _countTotalTime);
            // Runs on every tick once the count reaches zero, because the coroutine keeps going
            // and the count goes negative.
            if (_counttime <= 0)
            {
                _isCom = true;
                ShowComBtn();
            }
        }

        private void ShowComBtn()
        {
            GetBtn.gameObject.SetActive(true);
            // Hides the container around the speed button, not only the button.
            SpeedBtn.transform.parent.gameObject.SetActive(false);
        }
    }
}
