/*
 * Toolbar for a single opened mail that toggles an edit panel, deletes the mail, and marks or
 * unmarks it. SetData must run first, because the delete and mark handlers act on the stored mail.
 * Every change is applied locally through MailManager and then sent to the server through
 * PomeloClient.
 */
using System.Text;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Network.Socket;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.Tip;
using Com.Albetro.Cod.Protocol;
using static Com.Albetro.Cod.Protocol.CmdWrapper.Types;
using CustomAssets.Scripts.Model.Mail;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.Mail
{
    public class MailOperateBar : MonoBehaviour
    {
        [SerializeField] protected Toggle EditButton;
        [SerializeField] protected GameObject EditContent;
        [SerializeField] protected Button DeleteButton;
        [SerializeField] protected Button SelectAllButton;
        [SerializeField] protected Toggle MarkButton;

        /// <summary>
        /// Set by SetData; read by the delete and mark handlers.
        /// </summary>
        public ProtoMailInfo _currentMail;

        protected void OnEnable()
        {
            EditButton.onValueChanged.AddListener(OnEditClick);
            DeleteButton.onClick.AddListener(OnDeleteClick);
            SelectAllButton.onClick.AddListener(OnSelectAllClick);
            MarkButton.onValueChanged.AddListener(OnMarkClick);
        }

        protected void OnDisable()
        {
            EditButton.onValueChanged.RemoveListener(OnEditClick);
            DeleteButton.onClick.RemoveListener(OnDeleteClick);
            SelectAllButton.onClick.RemoveListener(OnSelectAllClick);
            MarkButton.onValueChanged.RemoveListener(OnMarkClick);
        }

        /// <summary>
        /// Setting isOn can raise onValueChanged while the bar is enabled. OnMarkClick then sees
        /// the same value as IsMark and sends nothing.
        /// </summary>
        public void SetData(ProtoMailInfo mail)
        {
            _currentMail = mail;
            MarkButton.isOn = _currentMail.IsMark;
        }

        private void OnEditClick(bool arg)
        {
            EditContent.SetActive(arg);
        }

        private void OnSelectAllClick()
        {
            EDebug.Log("OnSelectAllClick");
        }
        /// <summary>
        /// A marked mail cannot be deleted and only gets a message. Otherwise the mail is removed
        /// locally, the server is told, and the current popup is closed.
        /// </summary>
        private void OnDeleteClick()
        {
            EDebug.Log("OnDeleteClick");
            if (_currentMail.IsMark)
            {
                MessageBoxManager.Show(new MessageBoxInfo()
                {
                    Contents = LangUtil.GetString("IDS_Name_Mail_Error_Delete_Favorite"),
                    ConfirmText = LangUtil.GetString("UI_Common_Confirm")
                });
                return;
            }

            NoObjSingleton<MailManager>.Instance.DeleteMailById(_currentMail.Id);
            NotifyDeleteMail param = new NotifyDeleteMail();
            param.MailIds.Add(_currentMail.Id);
            NoObjSingleton<PomeloClient>.Instance.Notify(CmdType.NotifyDeleteMail, param);
            Assets.CustomAssets.Scripts.View.UiManager.CODWindowManager.Instance.ClosePopup();
        }

        /// <summary>
        /// The equality check stops a notification when the toggle only echoes the stored state, as
        /// after SetData; a real change is saved and sent with the mail's id.
        /// </summary>
        private void OnMarkClick(bool arg0)
        {
            EDebug.Log("OnSaveClick");
            if (_currentMail.IsMark != arg0)
            {
                _currentMail.IsMark = arg0;
                MailManager.SaveMail(_currentMail);
                NotifyMarkMail param = new NotifyMarkMail();
                param.MailIds.Add(_currentMail.Id);
                NoObjSingleton<PomeloClient>.Instance.Notify(CmdType.NotifyMarkMail, param);
            }
        }
    }
}
