/*
 * Fills a scout report panel from a mail passed to SetData. The mail is parsed and remembered, and
 * the content object is switched on. When scout content is present, the title, creation time,
 * scouted player's name, tile coordinate and four resource counts are written from the scout info.
 */
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Com.Albetro.Cod.Protocol;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.Mail
{
    public class ScoutMailReport : MonoBehaviour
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
        protected Image Icon;
        [SerializeField]
        protected Text Content;

        [SerializeField]
        protected GameObject MailContent;
        
        [SerializeField]
        protected Text CansNum;
        [SerializeField]
        protected Text CansText;
        [SerializeField]
        protected Text Tombarthite;
        [SerializeField]
        protected Text TombarthiteText;
        [SerializeField]
        protected Text SteelNum;
        [SerializeField]
        protected Text SteelText;
        [SerializeField]
        protected Text OilNum;
        [SerializeField]
        protected Text OilText;
        [SerializeField]
        protected GameObject CityWall;
        [SerializeField]
        protected Text InfantryNum;
        [SerializeField]
        protected Text TankNum;
        [SerializeField]
        protected Text MechNum;
        [SerializeField]
        protected Text AirForceNum;

        private ProtoMailInfo _currentMail;

        /// <summary>
        /// A null mail is still stored, and the content object is still activated. Only the text
        /// writes are skipped.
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
                Title.text = LangUtil.GetString("UI_Mail_List_Title_Scout_V");
                // Integer division by 1000 drops the last three digits before formatting. For
                // example, a CreateTime of 1,234,567 is passed to the formatter as 1,234.
                HappenTime.text = CommonUtils.TimeFormatYYYY_M_D_H_M(mailInfo.CreateTime / 1000);
                Name.text = mailInfo.ScoutContent.PlayerName;
                // The coordinate is shown through TileCoordinate's own string conversion, wrapped
                // in parentheses.
                Coordinate.text = "(" + mailInfo.ScoutContent.TileCoordinate + ")";
                ScoutReport.Types.ScoutInfo scoutInfo = mailInfo.ScoutContent.ScoutInfo;
                // The four resource counts are printed raw with ToString. ScoutReportView formats
                // the same values through Num_CMD instead.
                CansNum.text = scoutInfo.CanNum.ToString();
                Tombarthite.text = scoutInfo.TombarthiteNum.ToString();
                SteelNum.text = scoutInfo.SteelNum.ToString();
                OilNum.text = scoutInfo.OilNum.ToString();
            }
        }

        void OnEnable()
        {
        }
    }
}
