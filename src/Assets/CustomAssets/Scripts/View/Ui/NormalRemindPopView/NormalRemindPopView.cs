/*
 * Popup window that shows a reminder text with a confirm button and a gold cost, reading every
 * value from its model view's Params. Confirm closes the window without animation and then posts
 * Params.ConfirmAction, while the close button only closes the window.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.ModelView.Ui.NormalRemindPopModelView;
using UnityEngine;
using UnityEngine.UI;
using CommonUtils = Assets.CustomAssets.Scripts.Foundation.Utils.CommonUtils;

namespace Assets.CustomAssets.Scripts.View.Ui.NormalRemindPopView
{
    public class NormalRemindPopView : Window<NormalRemindPopModelView>
    {
        [SerializeField] protected Text ContentText;
        [SerializeField] protected Button ConfirmButton;
        [SerializeField] protected Text ConfirmText;
        [SerializeField] protected Button CloseButton;
        [SerializeField] protected Text GoldText;
        protected override void Refresh(object dataChangedInfos = null)
        {
            ContentText.text = ModelView.Params.ContentText;
            ConfirmText.text = ModelView.Params.ConfirmText;
            // Only a positive Gold shows a number. Zero or a negative value shows the localized
            // free label instead, so Gold 0 reads as free.
            if (ModelView.Params.Gold > 0)
            {
                GoldText.text = CommonUtils.Num_CMD(ModelView.Params.Gold);
            }
            else
            {
                GoldText.text = LangUtil.GetString("UI_Lucky_Button_Free");
            }

        }

        /// <summary>
        /// Listeners are paired with their removal in OnDisable, so reopening the window does not
        /// stack handlers.
        /// </summary>
        protected void OnEnable()
        {
            ConfirmButton.onClick.AddListener(ConfirmButtonClick);
            CloseButton.onClick.AddListener(CloseButtonClick);
        }

        protected void OnDisable()
        {
            ConfirmButton.onClick.RemoveListener(ConfirmButtonClick);
            CloseButton.onClick.RemoveListener(CloseButtonClick);
        }

        private void ConfirmButtonClick()
        {
            Close(WindowAni.CloseAniNone);
            ModelView.Params.ConfirmAction.SafePostEvent();
        }

        private void CloseButtonClick()
        {
            Close(WindowAni.CloseAniNone);
        }
    }
}
