/*
 * Shows a modal message box and a short-lived floating tip from a single scene object. On Awake it
 * hands its show-tip, show-message and hide methods to MessageBoxManager, so other code reaches
 * this view through the manager. ShowMessage stores the MessageBoxInfo and hides every panel.
 * Refresh then turns on only the panel for the message type and the buttons whose actions are set.
 * Each button click hides the box before posting its action, and the float tip hides itself two
 * seconds after the latest ShowFloatTip call.
 */
using System;
using System.Collections;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.Tip;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.MessageBox
{
    public class MessageBoxView : MonoBehaviour
    {
        [SerializeField] protected Text MessageTitleText;
        [SerializeField] protected Text MessageContentText;
        [SerializeField] protected GameObject ConfirmButtonBox;
        [SerializeField] protected GameObject CancelButtonBox;
        [SerializeField] protected GameObject UnlockButtonBox;
        [SerializeField] protected Button ConfirmButton;
        [SerializeField] protected Button CancelButton;
        [SerializeField] protected Button UnlockButton;
        [SerializeField] protected Button BackGroundButton;
        [SerializeField] protected GameObject BoxView;
        [SerializeField] protected GameObject Contents;
        [SerializeField] protected GameObject ItemBoxView;
        [SerializeField] protected GameObject OtherItemHead;
        [SerializeField] protected ItemRectForDailyItem ItemHead;
        [SerializeField] protected Image OtherItemIcon;
        [SerializeField] protected Text ItemName;
        [SerializeField] protected Text ItemDes;
        [SerializeField] protected GameObject FloatView;
        [SerializeField] protected Text FloatTipText;
        /// <summary>
        /// Static, so every MessageBoxView instance shares it. Refresh overwrites it with each new
        /// message's confirm action, and OnConfirmButtonClick reads it from here rather than from
        /// MessageInfo.
        /// </summary>
        private static Action _confirmAction;
        public MessageBoxInfo MessageInfo;
        /// <summary>
        /// Handle of the pending hide coroutine, kept so that a newer tip can stop it and restart
        /// the two-second timer.
        /// </summary>
        private IEnumerator _hideFloatTipEnumerator;
        private MessageTipType _MessageTayp;

        protected void Awake()
        {
            MessageBoxManager.Instance.SetHandleFun(ShowFloatTip, ShowMessage,HideBox);
        }

        public bool ShowMessage(MessageBoxInfo messageInfo)
        {
            MessageInfo = messageInfo;
            // Hiding first turns off the panel and item head that the previous message left on,
            // because Refresh only switches on the ones for the new type.
            HideBox();
            BoxView.SetActive(true);
            Refresh();
            return true;
        }

        public bool ShowFloatTip(string tip)
        {
            FloatView.SetActive(true);
            FloatTipText.text = tip;
            // Stopping the old timer gives each tip the full two seconds: a tip at 0 s followed by
            // another at 1.5 s hides at 3.5 s, not at 2 s.
            if (_hideFloatTipEnumerator != null)
            {
                StopCoroutine(_hideFloatTipEnumerator);
            }
            _hideFloatTipEnumerator = HideFloatTip();
            StartCoroutine(_hideFloatTipEnumerator);
            return true;
        }

        public bool HideBox()
        {
            Contents.gameObject.SetActive(false);
            ItemBoxView.gameObject.SetActive(false);
            BoxView.SetActive(false);
            ItemHead.gameObject.SetActive(false);
            OtherItemHead.gameObject.SetActive(false);
            return true;
        }

        private void SetCommonTipData()
        {          
             Contents.gameObject.SetActive(true);
            MessageContentText.text = MessageInfo.Contents;
        }

        private void SetItemTipData()
        {
            ItemBoxView.gameObject.SetActive(true);
            ItemHead.gameObject.SetActive(true);
            // Item tips show the ItemHead only, and they blank the shared name and description
            // fields that an earlier ItemLikeTips message may have filled.
            ItemName.text = string.Empty;
            ItemDes.text = string.Empty; 
        }

        private void SetOtherItemTipData()
        {
            ItemBoxView.gameObject.SetActive(true);
            OtherItemHead.gameObject.SetActive(true);
            // Fills the shared item box from MessageInfo: the icon by IconName, Name as the
            // heading line and Contents as the description.
            OtherItemIcon.sprite = CODUtil.GetSpriteByName(MessageInfo.IconName);
            ItemName.text = MessageInfo.Name;
            ItemDes.text  = MessageInfo.Contents; 
        }

        private void Refresh()
        {
            // A MessageTypo outside these three cases switches on no content panel, so only the
            // title and the buttons are visible.
            switch (MessageInfo.MessageTypo)
            {
                case MessageTipType.CommonTips:
                    SetCommonTipData();
                    break;
                case MessageTipType.ItemTips:
                    SetItemTipData();
                    break;
                case MessageTipType.ItemLikeTips:
                    SetOtherItemTipData();
                    break;
            }
            string title = MessageInfo.Title != string.Empty
                ? MessageInfo.Title
                : LangUtil.GetString(string.Empty);
            MessageTitleText.text = title;
            // Falls back to the localized default label unless the message supplies a non-empty
            // ConfirmText.
            string confirmText = LangUtil.GetString("UI_Common_Confrim");
            if (!string.IsNullOrEmpty(MessageInfo.ConfirmText))
            {
                confirmText = MessageInfo.ConfirmText;
            }
            // The labels are found even under a box that the last message hid.
            ConfirmButton.GetComponentInChildren<Text>(true).text = confirmText;
            CancelButton.GetComponentInChildren<Text>(true).text = MessageInfo.CancelText;
            _confirmAction = MessageInfo.ConfirnAction;
            // Each button box is shown only when its action is set, so a message with no
            // ConfirnAction has no confirm button.
            CancelButtonBox.gameObject.SetActive(MessageInfo.CancelAction != null);
            UnlockButtonBox.gameObject.SetActive(MessageInfo.UnlockAciton != null);
            ConfirmButtonBox.gameObject.SetActive(MessageInfo.ConfirnAction != null);
        }

        protected void OnEnable()
        {
            // Listeners are added here and removed in OnDisable, so toggling the object never
            // registers a handler twice.
            ConfirmButton.onClick.AddListener(OnConfirmButtonClick);
            BackGroundButton.onClick.AddListener(OnBackGroundButtonClick);
            CancelButton.onClick.AddListener(OnCancelButtonClick);
            UnlockButton.onClick.AddListener(OnUnLockButtonClick);
        }

        protected void OnDisable()
        {
            ConfirmButton.onClick.RemoveListener(OnConfirmButtonClick);
            BackGroundButton.onClick.RemoveListener(OnBackGroundButtonClick);
            CancelButton.onClick.RemoveListener(OnCancelButtonClick);
            UnlockButton.onClick.RemoveListener(OnUnLockButtonClick);
        }

        private void OnBackGroundButtonClick()
        {
            // With DontClose set, a tap on the background does nothing.
            if (!MessageInfo.DontClose)
            {
                HideBox();
            }
        }

        private void OnConfirmButtonClick()
        {
            // Hiding comes before the action so that, if the action shows another message box at
            // once, this handler does not then hide it.
            HideBox();         
            if (_confirmAction != null)
            {
                _confirmAction.SafePostEvent();
            }
        }

        private void OnCancelButtonClick()
        {
            HideBox();
            if (MessageInfo.CancelAction != null)
            {
                MessageInfo.CancelAction.SafePostEvent();
            }
        }
        

        private IEnumerator HideFloatTip()
        {
            yield return new WaitForSeconds(2);
            // WaitForSeconds counts scaled time, so with a time scale of zero the tip stays up.
            FloatView.SetActive(false);
        }

        private void OnUnLockButtonClick()
        {
            // Same order as the confirm handler: hide first, then post the unlock action only if
            // one was given.
            HideBox();
            if (MessageInfo.UnlockAciton != null)
            {
                MessageInfo.UnlockAciton.SafePostEvent();
            }
        }
    }
}
