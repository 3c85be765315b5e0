/*
 * Drives one weekly activity reward slot. SetData stores the activity. SetGetActivity compares an
 * activity count with the activity's requirement and with the player's received list, and shows
 * one of three objects: unable, able or already received. A click either shows a float tip for a
 * reward already received, or raises the static OnActivityDetailClick with the activity and
 * whether it can be claimed. The flag sent on a click is whatever the last SetGetActivity call
 * left.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Model.Tip;
using UFramework;
using System;
using Assets.CustomAssets.Scripts.Foundation.Common;
using CustomAssets.Scripts.Foundation.VersionBranch;

namespace CustomAssets.Scripts.View.Ui.TaskView
{
    public class WeeklyActivityItem : MonoBehaviour
    {
        /// <summary>
        /// Static, so one subscriber list serves every item; listeners receive the activity and the
        /// _isAble flag.
        /// </summary>
        public static Action<WeeklyActivity, bool> OnActivityDetailClick;

        [SerializeField]
        protected Button GetBtn;

        [SerializeField]
        protected GameObject UnAbleObj;
        [SerializeField]
        protected GameObject AbleObj;
        [SerializeField]
        protected GameObject AlreadyGot;

        [SerializeField]
        protected Text NumTxt;

        private WeeklyActivity _info;
        private bool _isAble;
        private int _currentActivity;

        private void Start()
        {
            GetBtn.onClick.AddListener(OnBtnClick);
        }

        private void OnBtnClick()
        {
            // The received list is checked again at click time instead of relying on _isAble. A
            // claim recorded after the last SetGetActivity call still shows the tip.
            if(PlayerModel.PlayerData.TaskActivityInfo.PlayerTaskActivityInfo.ReceivedWeeklyActivityRecordIds.Contains(_info.Id))
            {
                MessageBoxManager.ShowFloatTip(LangUtil.GetString("UI_Mission_Text_Received"));
            }
            else
            {
                OnActivityDetailClick.SafePostEvent(_info, _isAble);
            }
        }

        public void SetData(WeeklyActivity info, int current)
        {
            _info = info;
            _currentActivity = current;
        }

        public WeeklyActivity GetData()
        {
            return _info;
        }

        public void SetGetActivity(int count)
        {
            // Received takes priority over the count: a claimed slot shows AlreadyGot even when
            // count is above ActivityNeed.
            if(PlayerModel.PlayerData.TaskActivityInfo.PlayerTaskActivityInfo.ReceivedWeeklyActivityRecordIds.Contains(_info.Id))
            {
                _isAble = false;
                AbleObj.SetActive(false);
                UnAbleObj.SetActive(false);
                AlreadyGot.SetActive(true);
                // On the IsFuture branch, the number colour is left unchanged.
                if (VersionBranch.IsFuture)
                    return;
                NumTxt.color = Color.black;
            }
            else
            {
                // Meeting the requirement exactly is enough: with a need of 50, a count of 50
                // makes the slot claimable.
                if (count >= _info.ActivityNeed)
                {
                    _isAble = true;
                    AbleObj.SetActive(true);
                    UnAbleObj.SetActive(false);
                    AlreadyGot.SetActive(false);
                    if (VersionBranch.IsFuture)
                        return;
                    NumTxt.color = Color.black;
                }
                else
                {
                    _isAble = false;
                    AbleObj.SetActive(false);
                    UnAbleObj.SetActive(true);
                    AlreadyGot.SetActive(false);
                }
            }
        }


    }
}
