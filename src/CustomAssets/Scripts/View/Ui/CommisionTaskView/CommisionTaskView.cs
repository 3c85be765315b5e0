/*
 * Window listing all commission cards in a horizontal scroll, under a header that shows the daily
 * count, busy teams and time to the next refresh. While enabled it listens for two events:
 * CommissionUpdate rebuilds every card through FillData, and CommissionRateUpdate redraws only the
 * header. FillData also redraws the header, and every header redraw restarts the once-per-second
 * refresh countdown.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.View.Ui.Components;
using Com.Albetro.Cod.Protocol;
using CustomAssets.Scripts.ModelView.Ui.Task;
using UnityEngine;
using UnityEngine.UI;
using Utility = Assets.CustomAssets.Scripts.Foundation.Common.Utility;

namespace CustomAssets.Scripts.View.Ui.CommisionTaskView
{
    public class CommisionTaskView:Assets.CustomAssets.Scripts.Foundation.ModelView.Window<CommisionTaskModelView>
    {
        [SerializeField]
        protected Button BackBtn;
        [SerializeField]
        protected Text TimesTxt;
        [SerializeField]
        protected Text TeamsTxt;
        [SerializeField]
        protected Text CountDownTimeTxt;
        [SerializeField]
        protected ScrollRect Scroll;
        [SerializeField]
        protected CommisionTaskRect Item;

        private int _refleshTime;
        private int _refleshTotalTime;
        private Coroutine _countdowncor = null;
        private readonly List<CommisionTaskRect> _list=new List<CommisionTaskRect>();
        /// <summary>
        /// Subscriptions are paired with the removals in OnDisable, so a hidden window receives no
        /// updates.
        /// </summary>
        private void OnEnable()
        {
            EventHelper.CommissionUpdate += CommissionUpdate;
            EventHelper.CommissionRateUpdate+= CommissionRateUpdate;
        }

        private void OnDisable()
        {
            EventHelper.CommissionUpdate -= CommissionUpdate;
            EventHelper.CommissionRateUpdate-= CommissionRateUpdate;
            if (_countdowncor != null)
            {
                Utility.UtilityStopCoroutine(_countdowncor);
            }
        }

        private void CommissionRateUpdate()
        {
            UpdateTitleTxt();
        }

        private void CommissionUpdate()
        {
            FillData();
        }

        private void Start()
        {
            BackBtn.onClick.AddListener(OnBackClick);
            FillData();
        }

        private void FillData()
        {
            // With no commission data, the window logs an error and closes at once without
            // building cards.
            if (PlayerModel.PlayerData.CommisionInfoData==null)
            {
                Debug.LogError("没有悬赏任务数据!!!!!");
                Close(WindowAni.CloseAniNone);
                return;
            }
            UpdateTitleTxt();
            //销毁
            foreach (var commisionTaskRect in _list)
            {
                // Old cards are destroyed before rebuilding, so each update reflects the current
                // list exactly.
                Destroy(commisionTaskRect.gameObject);
            }
            _list.Clear();
            //实际数据
            foreach (var commissionInfo in PlayerModel.PlayerData.CommisionInfoData
                .CommissionInfos)
            {
                var rect = Item.AddChildAsLastSibling(Scroll.content);
                rect.SetData(commissionInfo);
                _list.Add(rect);
            }
            // Each card is given 460 units of width, so four cards make the content 1840 wide.
            Scroll.content.sizeDelta=new Vector2(460*_list.Count, 0);
        }

        private void UpdateTitleTxt()
        {
            // Converts the millisecond gap to the next refresh into whole seconds.
            _refleshTime =(int)((PlayerModel.PlayerData.CommisionRelate.NextRefreshTime-Utility.GetServerTime())/1000);
            _refleshTotalTime = _refleshTime;
            StartCountDown();
            // Setting row 1 holds the daily commission cap shown after the slash.
            var all =GdsManager.Instance.GetGds<GdsSetting>()
                .GetItemById(1).CommissionCountPerDay;
            TimesTxt.text=LangUtil.GetString("UI_Commission_Text_DailyLimit")+PlayerModel.PlayerData.CommisionRelate.CommissionCount+"/"+all;
            // Counts commissions with at least one hero assigned, the same rule the cards use for
            // "in progress".
            int contMax = 0;
            foreach (var commissionInfo in PlayerModel.PlayerData.CommisionInfoData.CommissionInfos)
            {
                if (commissionInfo.HeroEntityId.Count > 0)
                {
                    contMax++;
                }
            }
            // The team count is shown against a fixed maximum of 1.
            TeamsTxt.text = LangUtil.GetString("UI_Commission_Text_TeamLimit") + contMax+"/1";
        }

        private void StartCountDown()
        {
            if (_countdowncor != null)
            {
                Utility.UtilityStopCoroutine(_countdowncor);
            }
            _countdowncor = Utility.UtilityStartCoroutine(CountDown());

        }

        private IEnumerator CountDown()
        {
            while (true)
            {
                UpdateCountDownTxt();
                yield return new WaitForSeconds(1);
            }
        }
        private void UpdateCountDownTxt()
        {
            // Decreases before displaying and does not stop at zero, so the text keeps counting
            // down below zero until the next update.
            _refleshTime--;
            CountDownTimeTxt.text = (Utility.FormatTimeFromSeconds(_refleshTime));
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
