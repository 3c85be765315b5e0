/*
 * Shows one of two Button objects according to a state value, writes the title into the one shown
 * and hides the other. Setting State or Title redraws only when the new value differs from the
 * stored one. Both buttons share one click handler, which is added on enable and removed on
 * disable, and it calls OnClickEnable or OnClickDisable according to the current state. Button
 * returns whichever button the last redraw picked, so it is null until State or Title has changed
 * at least once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.Components
{
    /// <summary>
    /// 根据状态切换按钮
    /// </summary>
    public class CommonButton : MonoBehaviour
    {
        #region 数据
        [HideInInspector] public Action OnClickDisable;     // 点击状态为Disable时触发
        [HideInInspector] public Action OnClickEnable;      // 点击状态为Enable时触发
        public Button EnableButton;                         // Enable状态按钮
        public Button DisableButton;                        // Disable状态按钮
        /// <summary>
        /// Holds the default enum value until State is first set, and that default does not trigger
        /// a redraw.
        /// </summary>
        CommonButtonState TheState;                         // 按钮状态
        string TheTitle;                                    // 按钮标题
        Button TheButton;                                   // 当前按钮
        #endregion

        #region 接口
        /// <summary>
        /// 按钮状态
        /// </summary>
        public CommonButtonState State
        {
            get => TheState;
            set
            {
                if (TheState == value) return;
                TheState = value;
                ButtonLayout();
            }
        }

        /// <summary>
        /// 按钮标题
        /// </summary>
        public string Title
        {
            get => TheTitle;
            set
            {
                if (TheTitle == value) return;
                TheTitle = value;
                ButtonLayout();
            }
        }

        /// <summary>
        /// 按钮控件
        /// </summary>
        public Button Button
        {
            get => TheButton;
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// 按钮布局
        /// </summary>
        void ButtonLayout()
        {
            // Enable shows EnableButton and hides DisableButton; Disable does the reverse. Any
            // other state also shows DisableButton.
            TheButton = TheState == CommonButtonState.Enable ? EnableButton : DisableButton;
            var button = TheState == CommonButtonState.Disable ? EnableButton : DisableButton;
            TheButton.gameObject.SetActive(true);
            // The title goes only to the visible button's child Text, so the hidden button keeps
            // its old label until it is picked again.
            TheButton.GetComponentInChildren<Text>().text = TheTitle;
            button.gameObject.SetActive(false);
        }
        #endregion

        #region stuff
        protected void OnEnable()
        {
            EnableButton.onClick.AddListener(OnClick);
            DisableButton.onClick.AddListener(OnClick);
        }

        protected void OnDisable()
        {
            // This clears every listener on both buttons, including any added from outside this
            // class. Because OnEnable adds OnClick again, repeated disable/enable cycles never
            // stack duplicate handlers.
            EnableButton.onClick.RemoveAllListeners();
            DisableButton.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// 按钮点击
        /// </summary>
        void OnClick()
        {
            // A missing handler makes the click do nothing, since the else branch only matches the
            // Disable state.
            if (TheState == CommonButtonState.Enable && OnClickEnable != null) OnClickEnable();
            else if (TheState == CommonButtonState.Disable && OnClickDisable != null) OnClickDisable();
        }
        #endregion
    }
}
