/*
 * Convenience wrappers build a MessageBoxInfo with localized content and fixed localized confirm
 * and cancel labels, then hand it to MessageBoxManager.Show.
 */
using System;
using Assets.CustomAssets.Scripts.Foundation.Utils;

namespace Assets.CustomAssets.Scripts.Model.Tip
{
    public class MessageBoxUtils
    {
        public static void ShowMessageBox(string context, string title)
        {
            ShowMessageBox(context, () => { }, null, title);
        }

        public static void ShowMessageBox(string context)
        {
            ShowMessageBox(context, () => { }, null, string.Empty);
        }

        /// <summary>
        /// The context is a localization key, but the title is passed through as given. The shorter
        /// overloads supply a no-op confirm action and a null cancel action.
        /// </summary>
        public static void ShowMessageBox(string context, Action onSure, Action onCancel = null, string title = "")
        {
            MessageBoxManager.Show(new MessageBoxInfo
            {
                Title = title,
                Contents = LangUtil.GetString(context),
                ConfirmText = LangUtil.GetString("UI_Common_Confirm"),
                ConfirnAction = onSure,
                CancelText = LangUtil.GetString("UI_Button_Cancel"),
                CancelAction = onCancel
            });
        }


        public static void ShowNeedGoldMessageBox(string context, int needCount, long ownCount, Action onSure,
            Action onCancel = null)
        {
            ShowMessageBox(LangUtil.GetString(context),
                () =>
                {
                    // The confirm action compares the two counts. For example, needCount 100 and
                    // ownCount 80 fail the check, so the NetMsgErrorCode_23 text is shown instead.
                    if (needCount <= ownCount)
                    {
                        ShowMessageBox("功能暂未开放！");
                    }
                    else
                    {
                        ShowMessageBox(LangUtil.GetString("NetMsgErrorCode_23"));
                    }
                },
                () => { }, string.Empty);
        }
    }
}
