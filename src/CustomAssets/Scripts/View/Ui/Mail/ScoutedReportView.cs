/*
 * A window, bound to ScoutedReportModelView, for a mail in which the local player was scouted.
 * Refresh takes the model view's current mail and parses it. With scout content present, it writes
 * a description chosen by the resource-field flag, a fixed title, the scout's name, the coordinate
 * and the creation time. It then passes the mail to a MailOperateBar found among its children. The
 * back button closes the window without animation.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.ModelView.Ui.Mail;
using Assets.CustomAssets.Scripts.View.Ui.Mail;
using Com.Albetro.Cod.Protocol;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.Mail
{
    public class ScoutedReportView : global::Assets.CustomAssets.Scripts.Foundation.ModelView.Window<ScoutedReportModelView>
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

        private ProtoMailInfo _currentMail;

        /// <summary>
        /// Without scout content nothing is written, and the operate bar is not updated.
        /// </summary>
        protected override void Refresh(object dataChangedInfos = null)
        {
            _currentMail = ModelView.CurrentMailInfo;


            if (_currentMail != null)
            {
                _currentMail.ParseContent();
            }
            if (_currentMail != null && _currentMail.ScoutContent != null)
            {
                if (_currentMail.ScoutContent.IsResourceField)
                {
                    ScoutText.text = LangUtil.GetString("IDS_Name_Mail_Combat_Be_Scouted_Resource_Des", _currentMail.ScoutContent.PlayerName);
                }
                else
                {
                    ScoutText.text = LangUtil.GetString("IDS_Name_Mail_Combat_Be_Scouted_Des", _currentMail.ScoutContent.PlayerName);
                }
                Title.text = LangUtil.GetString("IDS_Name_Mail_Combat_Be_Scouted");
                Name.text = _currentMail.ScoutContent.PlayerName;
                // The second value is labelled "Y:" but comes from TileCoordinate.Z. For example,
                // X 120 and Z 45 display as "X:120  Y:45".
                Coordinate.text = "X:" + _currentMail.ScoutContent.TileCoordinate.X + "  Y:" + _currentMail.ScoutContent.TileCoordinate.Z;
                HappenTime.text = CommonUtils.TimeFormatYYYY_M_D_H_M(_currentMail.CreateTime / 1000);
                // The bar is looked up among the children on each refresh rather than held in a
                // serialized field.
                GetComponentInChildren<MailOperateBar>().SetData(_currentMail);
            }

        }

        protected void OnEnable()
        {
            BackBtn.onClick.AddListener(OnBackClick);
        }

        /// <summary>
        /// Closes with no animation and no callback, the same as the other mail report windows.
        /// </summary>
        protected void OnBackClick()
        {
            Close(WindowAni.CloseAniNone, null);
        }

    }
}
