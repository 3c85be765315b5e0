/*
 * Settings for a message box: title, body text, button labels, confirm and cancel actions, whether
 * the box stays open, and optional item, icon, type and unlock data.
 */
using System;
using Assets.CustomAssets.Scripts.Model.ClientSync;

namespace Assets.CustomAssets.Scripts.Model.Tip
{
    /// <summary>
    /// 消息框信息类
    /// </summary>
    public class MessageBoxInfo
    {
        /// <summary>
        /// Sets only the basic fields. ItemId, IconName, MessageTypo, UnlockAciton and Name keep
        /// their type defaults: 0, null and the enum's default value. The parameterless constructor
        /// uses empty strings and CommonTips instead.
        /// </summary>
        public MessageBoxInfo(string title, string contents, Action confirnAction = null, string confirmText = "",
            string cancelText = "", Action cancelAction = null, bool dontClose = false)
        {
            Title = title;
            Contents = contents;
            ConfirnAction = confirnAction;
            ConfirmText = confirmText;
            CancelText = cancelText;
            CancelAction = cancelAction;
            DontClose = dontClose;
        }
        /// <summary>
        /// Gives every string property an empty string rather than null, and sets the type to
        /// CommonTips.
        /// </summary>
        public MessageBoxInfo()
        {
            Title = string.Empty;
            Contents = string.Empty;
            ConfirnAction = null;
            ConfirmText = string.Empty;
            CancelText = string.Empty;
            CancelAction = null;
            DontClose = false;
            ItemId = 0;
            IconName = string.Empty;
            MessageTypo = MessageTipType.CommonTips;
            UnlockAciton = null;
            Name = string.Empty;
        }
        public string Title { get; set; }
        public string Name { get; set; }
        public string Contents { get; set; }
        public Action ConfirnAction { get; set; }
        public string ConfirmText { get; set; }
        public string CancelText { get; set; }
        public Action CancelAction { get; set; }
        public bool DontClose { get; set; }
        public int ItemId { get; set; }
        public MessageTipType MessageTypo { get; set; }
        public string IconName { get; set; }
        public Action UnlockAciton { get; set; }
    }
}
