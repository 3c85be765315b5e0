/*
 * One slot in the building ring. For an event id it shows an icon and, unless
 * VersionBranch.IsFuture, a label and a guide name. A click sends the serialized Index through
 * CircleBtnClick. SetTime starts a once-per-second coroutine that turns the remaining seconds into
 * a gold price through PlayerData.TimeExchangeToGold until the count reaches zero. Disabling the
 * slot stops that coroutine and removes the click listener.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.View.Ui.guide;
using System;
using System.Collections;
using CustomAssets.Scripts.Foundation.VersionBranch;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.InnerCity
{
    //InnerCity 环绕按钮 Btn类型
    public class InnerCityCircleBtn : MonoBehaviour
    {
        /// <summary>
        /// The owning ring sets this; it receives Index, not the event id.
        /// </summary>
        public Action<int> CircleBtnClick;
        /// <summary>
        /// Index reported on click; it must match this slot's position in the ring's button array.
        /// </summary>
        [SerializeField]
        protected int Index;
        [SerializeField]
        protected Image Img;
        [SerializeField]
        protected Button Btn;
        [SerializeField]
        protected GameObject GoldObj;
        [SerializeField]
        protected Text GoldTxt;

        /// <summary>
        /// Seconds still charged for; lowered by one after each price update.
        /// </summary>
        private int _timeCount;
        private SpeedType _currentTimeType;
        private Coroutine _timecor;
        private Text _infoText;

        [SerializeField]
        protected GuideSetBtn GuideBtn;

        /// <summary>
        /// Found by name among the descendants on first use and cached for later calls.
        /// </summary>
        public Text InfoText
        {
            get
            {
                if (_infoText == null)
                {
                    _infoText = transform.FindChildDeep("Text_Outline(Clone)").GetComponent<Text>();
                }
                return _infoText;
            }
        }

        /// <summary>
        /// Paired with the removal in OnDisable so enabling the slot again does not attach the
        /// handler twice.
        /// </summary>
        private void OnEnable()
        {
            Btn.onClick.AddListener(OnBtnClick);
        }

        private void OnBtnClick()
        {
            Utility.SafePostEvent(CircleBtnClick, Index);
        }

        private void OnDisable()
        {
            if (_timecor != null)
            {
                Utility.UtilityStopCoroutine(_timecor);
                _timecor = null;
            }
            Btn.onClick.RemoveListener(OnBtnClick);
        }

        /// <summary>
        /// Shows the price first, then waits and counts down: SetTime(3, ...) shows prices for 3, 2
        /// and 1 seconds, then stops when the count reaches 0.
        /// </summary>
        private IEnumerator TimeEvent()
        {
            while (true)
            {
                ShowTimeToGold();
                yield return new WaitForSeconds(1);
                _timeCount--;
            }
        }

        private void ShowTimeToGold()
        {
            if (_timeCount <= 0 && _timecor != null)
            {
                Utility.UtilityStopCoroutine(_timecor);
                _timecor = null;
            }
            else
            {
                GoldTxt.text = PlayerModel.PlayerData.TimeExchangeToGold(_currentTimeType, _timeCount).ToString();
            }
        }


        public void SetBtnInteractable(bool value)
        {
            Btn.interactable = value;
        }

        public Image GetImg()
        {
            return Img;
        }

        /// <summary>
        /// The sprite name is the id's decimal text; gold stays hidden until SetTime or SetGold
        /// shows it.
        /// </summary>
        public void SetIcon(int ids)
        {
            Img.sprite = CODUtil.GetInnerCircleSpriteByName(ids.ToString());
            Img.SetNativeSize();
            if (!VersionBranch.IsFuture)
            {
                SetText(ids);
            }
            ShowGold(false);
        }

        /// <summary>
        /// "n0" adds group separators and no decimals, for example 12345 as 12,345 under an English
        /// culture.
        /// </summary>
        public void SetGold(int gold)
        {
            ShowGold(true);
            GoldTxt.text = gold.ToString("n0");
        }

        /// <summary>
        /// Replaces any running countdown with one for the new count and speed type.
        /// </summary>
        public void SetTime(int timecount, SpeedType speedtype)
        {
            ShowGold(true);
            _timeCount = timecount;
            _currentTimeType = speedtype;
            if (_timecor != null)
            {
                Utility.UtilityStopCoroutine(_timecor);
            }
            _timecor = Utility.UtilityStartCoroutine(TimeEvent());
        }

        public void ShowGold(bool value)
        {
            GoldObj.SetActive(value);
        }

        /// <summary>
        /// Uses the raw id as the label when the event table has no row for it.
        /// </summary>
        public void SetText(int btnIds)
        {
            var data = GdsManager.Instance.GetGds<GdsEventData>().GetItemById(btnIds);
            if (data != null)
            {
                InfoText.text = LangUtil.GetString(data.Descript);
            }
            else
            {
                InfoText.text = btnIds.ToString();
            }
        }

        public void SetName(string nsa)
        {
            if (!VersionBranch.IsFuture)
            {
                GuideBtn.SetName(nsa);
            }
        }
    }
}
