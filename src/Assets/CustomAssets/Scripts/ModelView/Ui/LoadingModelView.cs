/*
 * Declares the loading window's model view with two static hooks: one carries a new hint string
 * and the other toggles the progress bar's visibility.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using System;

namespace Assets.CustomAssets.Scripts.ModelView.Ui
{
    public class LoadingModelView : WindowModelViewBase
    {
        /// <summary>
        /// 更新提示
        /// </summary>
        public static Action<string> OnHintChange;

        /// <summary>
        /// 改变进度条可见性
        /// </summary>
        public static Action<bool> OnPercentVisibleChange;
    }
}
