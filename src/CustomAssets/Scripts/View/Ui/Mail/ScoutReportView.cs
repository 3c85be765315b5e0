/*
 * A window, bound to ScoutReportModelView, that renders the full report for the current scout
 * mail. Refresh takes the mail from the model view, hands it to the operate bar, and branches on
 * IsScouted. When the local player was scouted, it hides the resource, trap and reinforcement
 * parts and writes a summary comparing the scout's level with the player's building of type id
 * 101. Otherwise it writes the scouting summary and, on success, the resource counts, one army
 * cell per scouted army entry, and their total. Both branches then set the time, the name and a
 * clickable coordinate that jumps to the world map.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Model.Tip;
using Assets.CustomAssets.Scripts.ModelView.Ui.Mail;
using Assets.CustomAssets.Scripts.View;
using Assets.CustomAssets.Scripts.View.Ui.Mail;
using Assets.CustomAssets.Scripts.View.UiManager;
using CustomAssets.Scripts.Model.Mail;
using Com.Albetro.Cod.Protocol;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.Mail
{
    public class ScoutReportView : global::Assets.CustomAssets.Scripts.Foundation.ModelView.Window<ScoutReportModelView>
    {
        /// <summary>
        /// Parent transform for the army cells instantiated on refresh.
        /// </summary>
        public GameObject ArmyGroup;
        public GameObject ReinforcementPart;
        public GameObject ResourcePart;
        public GameObject ArmyBar;
        /// <summary>
        /// Template cloned once per army entry. Each clone must carry a BattleScoutArmyCell
        /// component.
        /// </summary>
        public GameObject ItemResourceCell;
        public GameObject TrapPart;
        [SerializeField]
        protected Button DetailButton;
        /// <summary>
        /// Shows the sum of Count over all army entries of a successful scout.
        /// </summary>
        [SerializeField]
        protected Text TotalDefenseArmy;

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
        protected Text CansNum;
        [SerializeField]
        protected Text SteelNum;
        [SerializeField]
        protected Text OilNum;
        /// <summary>
        /// Receives the scout info's TombarthiteNum.
        /// </summary>
        [SerializeField]
        protected Text MetalNum;

        /// <summary>
        /// Gets the current mail on every refresh, even when that mail is null.
        /// </summary>
        [SerializeField]
        protected MailOperateBar Operatebar;

        [SerializeField]
        protected Text InfoText;

        private ProtoMailInfo _currentMail;
        /// <summary>
        /// Cells created by the last successful refresh, kept so that the next refresh can destroy
        /// them.
        /// </summary>
        private readonly List<GameObject> _armyCells = new List<GameObject>();

        protected override void Refresh(object dataChangedInfos = null)
        {
            _currentMail = ModelView.CurrentMailInfo;
            Operatebar.SetData(_currentMail);

            // Without scout content nothing below runs, so every field keeps its earlier value.
            if (_currentMail != null && _currentMail.ScoutContent != null)
            {
                if (_currentMail.ScoutContent.IsScouted)
                {
                    #region 被侦查
                    ResourcePart.SetActive(false);
                    TrapPart.SetActive(false);
                    ReinforcementPart.SetActive(false);
                    string levelDiffStr;
                    int homelevel = PlayerModel.PlayerData.GetBuildingLevelByTypeId(101);
                    // Level difference example: PlayerLevel 12 against home level 8 gives 4, which
                    // is above 3, so High. 5 against 9 gives -4, which is below -3, so Low.
                    // Differences from -3 to 3 inclusive give Similar.
                    if (_currentMail.ScoutContent.PlayerLevel - homelevel > 3)
                    {
                        levelDiffStr = "IDS_Name_Mail_Scout_High_Level";
                    }
                    else if (_currentMail.ScoutContent.PlayerLevel - homelevel < -3)
                    {
                        levelDiffStr = "IDS_Name_Mail_Scout_Low_Level";
                    }
                    else
                    {
                        levelDiffStr = "IDS_Name_Mail_Scout_Similar_Level";
                    }
                    // The general text receives two arguments: the scout's name and the
                    // already-localized level phrase.
                    InfoText.text = LangUtil.GetString("IDS_Name_Mail_Scout_General", _currentMail.ScoutContent.PlayerName, LangUtil.GetString(levelDiffStr));
                    #endregion
                }
                else
                {
                    #region 侦查
                    // Title is set only in this branch. The scouted branch leaves Title as it was.
                    InfoText.text = LangUtil.GetString("IDS_Name_Mail_Be_Scout_General", _currentMail.ScoutContent.PlayerName);
                    if (_currentMail.ScoutContent.IsSuccess)
                    {
                        Title.text = LangUtil.GetString("IDS_Name_Mail_Combat_Scout_Success");
                        // A resource field only hides the resource part. The army list below is
                        // still rebuilt.
                        if (_currentMail.ScoutContent.IsResourceField)
                        {
                            ResourcePart.SetActive(false);
                        }
                        else
                        {
                            ScoutReport.Types.ScoutInfo scoutInfo = _currentMail.ScoutContent.ScoutInfo;
                            CansNum.text = CommonUtils.Num_CMD(scoutInfo.CanNum);
                            MetalNum.text = CommonUtils.Num_CMD(scoutInfo.TombarthiteNum);
                            SteelNum.text = CommonUtils.Num_CMD(scoutInfo.SteelNum);
                            OilNum.text = CommonUtils.Num_CMD(scoutInfo.OilNum);
                        }

                        int total = 0;

                        // Cells from an earlier refresh are removed before the new rows are added.
                        foreach (GameObject oldCell in _armyCells)
                        {
                            GameObject.Destroy(oldCell);
                        }
                        _armyCells.Clear();
                        foreach (ArmyInfo armyInfo in _currentMail.ScoutContent.ScoutInfo.ArmsInfo)
                        {
                            // Each clone goes under ArmyGroup and is reset to zero local position
                            // and unit scale, whatever the template's transform was.
                            GameObject cell = GameObject.Instantiate(ItemResourceCell);
                            _armyCells.Add(cell);
                            cell.transform.SetParent(ArmyGroup.transform);
                            cell.transform.localPosition = Vector3.zero;
                            cell.transform.localScale = Vector3.one;
                            cell.GetComponent<BattleScoutArmyCell>().SetData(armyInfo);
                            total += armyInfo.Count;
                        }
                        TotalDefenseArmy.text = total.ToString();
                    }
                    else
                    {
                        Title.text = LangUtil.GetString("IDS_Name_Mail_Combat_Scout_Fail");
                    }
                    #endregion
                }
                // CreateTime goes through the same integer division by 1000 as in the other mail
                // views.
                HappenTime.text = CommonUtils.TimeFormatYYYY_M_D_H_M(_currentMail.CreateTime / 1000);
                Name.text = _currentMail.ScoutContent.PlayerName;
                // Shows X and Z in parentheses. For example, X 120 and Z 45 display as "(120,45)".
                Coordinate.text = string.Format("({0},{1})", _currentMail.ScoutContent.TileCoordinate.X, _currentMail.ScoutContent.TileCoordinate.Z);
                // Makes the coordinate text clickable and sends clicks to OnCoordinateClick. This
                // runs on every refresh that has scout content.
                CODUtil.CreateLink(Coordinate, OnCoordinateClick, false);
            }

        }

        /// <summary>
        /// Listeners are added on enable and removed on disable, so showing the window repeatedly
        /// does not stack handlers.
        /// </summary>
        protected void OnEnable()
        {
            BackBtn.onClick.AddListener(OnBackClick);
            DetailButton.onClick.AddListener(OnDetailClick);
        }

        protected void OnDisable()
        {
            BackBtn.onClick.RemoveListener(OnBackClick);
            DetailButton.onClick.RemoveListener(OnDetailClick);
        }

        protected void OnBackClick()
        {
            Close(WindowAni.CloseAniNone, null);
        }

        private void OnCoordinateClick()
        {
            // Builds the target point from the same X and Z that the label shows, closes every
            // window and popup, and then moves the view to that world point. It reads the mail
            // stored by the last Refresh.
            TilePoint point = new TilePoint(_currentMail.ScoutContent.TileCoordinate.X, _currentMail.ScoutContent.TileCoordinate.Z);
            CODWindowManager.Instance.CloseAllWindowAndPopup();
            CommonViewUtil.GotoWorldPoint(point);
        }

        protected void OnDetailClick()
        {
            // The detail button only shows a floating unavailable message.
            MessageBoxManager.ShowFloatTip(LangUtil.GetString("IDS_Error_Unavailable"));
        }

        protected void OnDeleteClick()
        {
            // Deletes the mail last shown, through the MailManager singleton.
            NoObjSingleton<MailManager>.Instance.DeleteMail(_currentMail, true);
        }
    }
}
