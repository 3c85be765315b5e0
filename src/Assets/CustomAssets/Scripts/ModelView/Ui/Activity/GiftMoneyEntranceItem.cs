/*
 * Entrance item that is shown only in debug builds. Awake requests the gift-money activity; every
 * GiftMoney update stores the activity and restarts one coroutine. Every half second, that
 * coroutine recomputes the milliseconds left in the current phase and writes them to the timer
 * label. Only the Before phase changes State locally, moving it to Regist once the start time has
 * passed; other phase changes must come from later updates.
 */
using System.Collections;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.NetManager;
using Assets.CustomAssets.Scripts.Model.Player;
using Google.Protobuf;
using UnityEngine;
using UnityEngine.UI;
using Com.Albetro.Cod.Protocol;
using static Com.Albetro.Cod.Protocol.CmdWrapper.Types;

namespace Assets.CustomAssets.Scripts.ModelView.Ui.Activity
{
    public class GiftMoneyEntranceItem : ActivityEntranceItem
    {
        [SerializeField]
        protected Text TxtTimer;

        [SerializeField]
        protected Transform TsEntranceRoot;
        protected GiftMoneyActivity GiftMoneyActivity;

        /// <summary>
        /// Milliseconds left in the current phase, recomputed on each tick.
        /// </summary>
        private long _numTimeLeft;

        /// <summary>
        /// In a non-debug build the root is hidden and no request is made, so the timer never
        /// starts.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            //当不是DEBUG模式时不显示入口
            if (!Debug.isDebugBuild)
            {
                TsEntranceRoot.gameObject.SetActive(false);
                return;
            }
            TsEntranceRoot.gameObject.SetActive(true);

            PlayerNetManager.GetActivityInfo<ReqGiftMoneyActivity, ResGiftMoneyActivity>(CmdType.ReqGiftMoneyActivity, EmActivityType.GiftMoney
                , new ReqGiftMoneyActivity(),
                (cmd, model) =>
                {
                    EventChangeState((int) cmd, model);
                }, (cmd, byteData) =>
                {

                    ResGiftMoneyActivity temp = ResGiftMoneyActivity.Parser.ParseFrom(byteData);
                    GiftMoneyActivity activity = temp.Activities;
                    if (activity !=null)
                    {
                        PlayerModel.PlayerData.SetGiftMoneyActivity(activity);
                        EventChangeState((int)cmd, activity);
                    }
                });
        }

        /// <summary>
        /// For this cmd the message must be a GiftMoneyActivity. StopAllCoroutines keeps a single
        /// tick loop; without it, each update would add another loop.
        /// </summary>
        protected override void EventChangeState(int cmd, IMessage activity)
        {
            EmActivityType nType = PlayerModel.PlayerData.GetActivityType(cmd);
            if (nType==EmActivityType.GiftMoney )
            {
                GiftMoneyActivity = (GiftMoneyActivity) activity;
                ActivityGiftMoneyModelView.EmGiftMoneyState nState = (ActivityGiftMoneyModelView.EmGiftMoneyState) GiftMoneyActivity.State;

                StopAllCoroutines();
                StartCoroutine(ActivityTick());
            }
        }


        //活动计时tick
        private IEnumerator ActivityTick()
        {
            while (true)
            {
                ActivityGiftMoneyModelView.EmGiftMoneyState aState = (ActivityGiftMoneyModelView.EmGiftMoneyState)GiftMoneyActivity.State;
                switch (aState)
                {
                    case ActivityGiftMoneyModelView.EmGiftMoneyState.Before:
                        {
                            // StartTime and server time are in milliseconds, because ChangeTimer
                            // divides by 1000 to get seconds.
                            _numTimeLeft = (long)GiftMoneyActivity.StartTime - Utility.GetServerTime();
                            ChangeTimer("开启", _numTimeLeft);
                            if (_numTimeLeft <= 0)
                            {
                                // The next tick then takes the Regist branch.
                                GiftMoneyActivity.State= (uint) ActivityGiftMoneyModelView.EmGiftMoneyState.Regist;
                            }
                            break;
                        }
                    case ActivityGiftMoneyModelView.EmGiftMoneyState.Regist:
                        {
                            // ContinueTimes[0..2] are each phase's end, in minutes after
                            // StartTime, here in milliseconds. The array must hold at least 3
                            // entries.
                            _numTimeLeft = GiftMoneyActivity.Static.ContinueTimes[0] * 60000 + (long)GiftMoneyActivity.StartTime - Utility.GetServerTime();
                            // Example: with ContinueTimes[0] = 5 and the time now 2 minutes after
                            // StartTime, the label gets 300000 - 120000 = 180000 ms, shown as 180
                            // seconds.
                            ChangeTimer("签到", _numTimeLeft);
                            break;
                        }
                    case ActivityGiftMoneyModelView.EmGiftMoneyState.Chosing:
                        {
                            _numTimeLeft = GiftMoneyActivity.Static.ContinueTimes[1] * 60000 + (long)GiftMoneyActivity.StartTime - Utility.GetServerTime();
                            ChangeTimer("投票", _numTimeLeft);
                            break;
                        }
                    case ActivityGiftMoneyModelView.EmGiftMoneyState.ShowResult:
                        {
                            _numTimeLeft = GiftMoneyActivity.Static.ContinueTimes[ 2] * 60000 + (long)GiftMoneyActivity.StartTime - Utility.GetServerTime();
                            ChangeTimer("结算", _numTimeLeft);
                            break;
                        }

                }

                // Ticks every half second while the component is active.
                yield return new WaitForSeconds(0.5f);
            }
        }

        /// <summary>
        /// At or below zero only the phase name is shown. Otherwise milliseconds become whole
        /// seconds by integer division, so 1999 becomes 1. A null label is skipped.
        /// </summary>
        private void ChangeTimer(string state,long leftTimer)
        {
            if (leftTimer <= 0)
            {
                if (TxtTimer!=null)
                {
                    TxtTimer.text = state;
                }
                return;
            }
            if (TxtTimer != null)
            {
                leftTimer /= 1000;
                TxtTimer.text = state + ":" + CommonUtils.ConvertTimeToHHmmss(leftTimer);
            }            
        }
    }
}
