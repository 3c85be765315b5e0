/*
 * Fills the panel for a mail in which the local player was scouted. SetData parses and stores the
 * mail and activates the content object. When scout content exists, it writes fixed title and
 * scout-text keys, the scout's name and the tile coordinate.
 */
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Com.Albetro.Cod.Protocol;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.Mail
{
    public class ScoutedMailReport : MonoBehaviour
    {
        [SerializeField]
        protected Button BackBtn;
        [SerializeField]
        protected Text Title;
        [SerializeField]
        protected Text HappenTime;
        [SerializeField]
        protected Text Name;
        [SerializeField]
        protected Text Coordinate;
        [SerializeField]
        protected Text ScoutText;
        [SerializeField]
        protected Image Icon;
        [SerializeField]
        protected Text Content;
        [SerializeField]
        protected Image BottomPic;

        [SerializeField]
        protected GameObject MailContent;
        private ProtoMailInfo _currentMail;

        /// <summary>
        /// As in ScoutMailReport, a null mail is still stored and the content object still shown.
        /// The texts are written only when scout content exists.
        /// </summary>
        public void SetData(ProtoMailInfo mailInfo)
        {
            if (mailInfo != null)
            {
                mailInfo.ParseContent();
            }
            _currentMail = mailInfo;
            if (MailContent != null)
            {
                MailContent.SetActive(true);
            }
            if (mailInfo != null && mailInfo.ScoutContent != null)
            {
                Title.text = LangUtil.GetString("UI_Mail_List_Title_Scouted_V");
                Name.text = mailInfo.ScoutContent.PlayerName;
                // The coordinate is TileCoordinate's own string form, wrapped in parentheses.
                Coordinate.text = "(" + mailInfo.ScoutContent.TileCoordinate + ")";
                ScoutText.text = LangUtil.GetString("UI_Mail_List_Desc_Scouted_V");
            }

        }
    }
}
