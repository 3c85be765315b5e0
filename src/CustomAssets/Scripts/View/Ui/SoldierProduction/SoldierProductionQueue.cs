/*
 * Shows the training queues of one building: a countdown text, a progress bar and speed-up button
 * for the first queue, plus a card for it and a card for the next waiting queue. While enabled it
 * listens to the shared army-queue events, ignores queues from other buildings once a building is
 * set, and answers most events by rebuilding the display from the player's queue list for that
 * building. SetQueue stores the active queue and restarts a once-per-second coroutine that redraws
 * the countdown and tweens the bar.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.ModelView.Building;
using CustomAssets.Scripts.ModelView.Ui.BackPack;
using Assets.CustomAssets.Scripts.View.UiManager;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

using Com.Albetro.Cod.Protocol;

namespace CustomAssets.Scripts.View.Ui.SoldierProduction {

    public class SoldierProductionQueue : MonoBehaviour {

        [SerializeField]
        protected RectTransform Trans;

        /// <summary>
        /// Progress bar for the active queue; its max is the queue's total duration in seconds and
        /// its value the elapsed seconds.
        /// </summary>
        [SerializeField]
        protected Slider Bar;

        [SerializeField]
        protected Text TimeTxt;

        [SerializeField]
        protected Button SpeedUpBtn;

        /// <summary>
        /// Shows the first queue of the building; WaitingCard shows the second one.
        /// </summary>
        [SerializeField]
        protected SoldierTrainCard TrainingCard;

        [SerializeField]
        protected SoldierTrainCard WaitingCard;

        /// <summary>
        /// Queue driving the bar, timer and speed-up popup; null when the building has no queue.
        /// </summary>
        protected ArmyQueue _aq;

        /// <summary>
        /// Handle of the running countdown coroutine, stopped before a new one starts so only one
        /// ticks at a time.
        /// </summary>
        protected Coroutine _cor;
        /// <summary>
        /// Set by SetData; while null, the event handlers skip the building check.
        /// </summary>
        private BuildingBaseModelView _bbmv;

        /// <summary>
        /// Every subscription here is undone in OnDisable so a hidden or destroyed view gets no
        /// more callbacks.
        /// </summary>
        protected virtual void OnEnable () {
            EventHelper.ArmyQueueSingleFinishedAction += ArmyQueueSingleFinishedAction;
            EventHelper.ArmyQueueAddedAction += ArmyQueueAddedAction;
            EventHelper.ArmyQueueStatusChangedAction += ArmyQueueStatusChangedAction;
            EventHelper.ArmyQueueFinishedAction += ArmyQueueFinishedAction;
            EventHelper.ArmyQueueCanceledAction += ArmyQueueCancelAction;
            EventHelper.InitArmyQueueListAction += InitArmyQueueListAction;
        }

        protected virtual void OnDisable () {
            if (_cor != null) {
                Utility.UtilityStopCoroutine(_cor);
            }
            EventHelper.ArmyQueueSingleFinishedAction -= ArmyQueueSingleFinishedAction;
            EventHelper.ArmyQueueAddedAction -= ArmyQueueAddedAction;
            EventHelper.ArmyQueueStatusChangedAction -= ArmyQueueStatusChangedAction;
            EventHelper.ArmyQueueFinishedAction -= ArmyQueueFinishedAction;
            EventHelper.ArmyQueueCanceledAction -= ArmyQueueCancelAction;
            EventHelper.InitArmyQueueListAction -= InitArmyQueueListAction;
        }

        protected void InitArmyQueueListAction (Dictionary<long, ArmyQueue> obj) {
            UpList();
        }

        /// <summary>
        /// When one unit batch finishes, only the timer and training card are refreshed with the
        /// given queue instead of rebuilding the list.
        /// </summary>
        protected virtual void ArmyQueueSingleFinishedAction (ArmyQueue aq) {
            // 建筑筛选
            if (_bbmv != null) {
                if (aq.HostBuildingUid != _bbmv.Id) {
                    return;
                }
            }
            FlashTxt();
            SetQueue(aq);
            TrainingCard.SetQueue(aq);
        }

        protected void ArmyQueueAddedAction (ArmyQueue aq) {
            // 建筑筛选
            if (_bbmv != null) {
                if (aq.HostBuildingUid != _bbmv.Id) {
                    return;
                }
            }
            UpList();
        }

        protected void ArmyQueueStatusChangedAction (ArmyQueue aq) {
            // 建筑筛选
            if (_bbmv != null) {
                if (aq.HostBuildingUid != _bbmv.Id) {
                    return;
                }
            }
            UpList();

        }

        protected void ArmyQueueFinishedAction (ArmyQueue aq) {
            // 建筑筛选
            if (_bbmv != null) {
                if (aq.HostBuildingUid != _bbmv.Id) {
                    return;
                }
            }
            UpList();
        }

        /// <summary>
        /// The cancel event carries no queue, so the list is rebuilt without a building check.
        /// </summary>
        protected void ArmyQueueCancelAction () {
            UpList();
        }

        public virtual void Start () {
            SpeedUpBtn.onClick.AddListener(OnSpeedUpClick);
        }

        /// <summary>
        /// Queue times are divided by 1000 before being passed, so the popup receives seconds.
        /// </summary>
        protected virtual void OnSpeedUpClick () {
            ItemSpeedOpen isopen = new ItemSpeedOpen();
            isopen.EndTime = (int)(_aq.EndTime / 1000);
            isopen.StartTime = (int)(_aq.StartTime / 1000);
            isopen.TotalTime = (int)(_aq.TotalTime / 1000);
            isopen.Sender = SpeedUpSender.SoldierProduction;
            isopen.Speedtype = SpeedType.TrainSoldier;
            isopen.Id = _aq.Id;

            List<ItemSpeedOpen> isolist = new List<ItemSpeedOpen>();
            isolist.Add(isopen);
            CODWindowManager.Instance.Open(UiViewEnum.ItemSpeedUpView, isolist, WindowLayer.Popup, WindowAni.DefaultOpen);
        }

        /// <summary>
        /// With a null queue the bar is emptied, the text zeroed and speed-up disabled; otherwise
        /// the countdown coroutine restarts for the new queue.
        /// </summary>
        protected virtual void SetQueue (ArmyQueue aq) {
            _aq = aq;
            if (_cor != null) {
                Utility.UtilityStopCoroutine(_cor);
            }
            if (aq == null) {
                TimeTxt.text = "00:00:00";
                Bar.maxValue = 1f;
                Bar.minValue = 0f;
                Bar.value = 0f;
                SpeedUpBtn.interactable = false;
            } else {
                long curTime = Utility.GetServerTime();
                _cor = Utility.UtilityStartCoroutine(TimeEvent());
                // Example: StartTime 10000 and EndTime 70000 give a max of 60; at server time
                // 40000 sec is 30, so the bar tweens to 60 - 30 = 30.
                Bar.maxValue = (int)((_aq.EndTime - _aq.StartTime) / 1000);
                Bar.minValue = 0;
                int sec = (int)(_aq.EndTime - curTime) / 1000;
                Debug.Log(sec);
                // Completing the previous tween first keeps tweens from stacking when calls come
                // faster than the 1-second tween.
                Bar.DOKill(true);
                Bar.DOValue(Bar.maxValue - sec, 1).SetEase(DG.Tweening.Ease.Linear);
                SpeedUpBtn.interactable = true;
            }
        }

        /// <summary>
        /// Loops until stopped through the stored handle in SetQueue or OnDisable.
        /// </summary>
        protected IEnumerator TimeEvent () {
            while (true) {
                FlashTxt();
                yield return new WaitForSeconds(1f);
            }
        }

        protected virtual void FlashTxt () {
            if (_aq == null) { return; }
            int sec = 0;

            long time = Utility.GetServerTime();
            // Once the end time has passed, sec stays 0, so the bar ends full and the text shows
            // zero time.
            if (_aq.EndTime > time) {
                sec = (int)(_aq.EndTime - time) / 1000;
            }

            Bar.DOKill(true);
            Bar.DOValue(Bar.maxValue - sec, 1).SetEase(DG.Tweening.Ease.Linear);
            TimeTxt.text = Utility.FormatTimeFromSeconds(sec);
        }

        public void SetData (BuildingBaseModelView bb) {
            _bbmv = bb;
            UpList();
        }

        /// <summary>
        /// The first queue in the list is treated as training and the second as waiting; any later
        /// queues are not shown.
        /// </summary>
        protected virtual void UpList () {
            var list = PlayerModel.PlayerData.GetArmyQueueListFromBuildingUid(_bbmv.Id);
            if (list.Count <= 0) {
                TrainingCard.gameObject.SetActive(false);
                WaitingCard.gameObject.SetActive(false);
                SetQueue(null);
            } else if (list.Count == 1) {
                TrainingCard.gameObject.SetActive(true);
                WaitingCard.gameObject.SetActive(false);
                TrainingCard.SetQueue(list[0]);
                SetQueue(list[0]);
            } else {
                TrainingCard.gameObject.SetActive(true);
                WaitingCard.gameObject.SetActive(true);
                TrainingCard.SetQueue(list[0]);
                SetQueue(list[0]);
                WaitingCard.SetQueue(list[1]);
            }
        }

    }

}
