/*
 * A table-view row that shows one mail. SetData stores the ProtoMailInfo, parses it, and clears
 * selection. It then shows the unread tag and mark state, and fills title, description and time
 * for scout and player-battle mail. While enabled, the cell listens to static events from
 * MailListView and MailManager. The mark toggle and the first tap on an unread mail save the local
 * record through MailManager.SaveMail and send a notify to the server. In edit mode, a tap or the
 * select toggle raises OnEditMailCell instead of opening a report.
 */
using System;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.UI.TableView;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Foundation.Network.Socket;
using Assets.CustomAssets.Scripts.View.UiManager;
using Com.Albetro.Cod.Protocol;
using UnityEngine;
using UnityEngine.UI;
using CmdType = Com.Albetro.Cod.Protocol.CmdWrapper.Types.CmdType;
using CustomAssets.Scripts.Model.Mail;

namespace Assets.CustomAssets.Scripts.View.Ui.Mail
{
    public class MailListCell : TableViewItem
    {
        /// <summary>
        /// Static event shared by every cell, raised with the mail id and whether this cell is now
        /// selected.
        /// </summary>
        public static Action<Int64, bool> OnEditMailCell;
        
        [SerializeField]
        protected Image IconType;

        [SerializeField]
        protected Text NameText;

        [SerializeField]
        protected Text InfoText;

        [SerializeField]
        protected Button TouchButton;

        [SerializeField]
        protected Text TimeText;
        
        [SerializeField]
        protected GameObject NewTag;
        
        [SerializeField]
        protected Toggle SelectTog;
        
        [SerializeField]
        protected Toggle MarkTog;

        /// <summary>
        /// Assigned only by SetData, and the handlers below read its Id, so SetData is expected to
        /// run before input or OnMailChanged reaches the cell.
        /// </summary>
        private ProtoMailInfo _mailInfo;
        
        /// <summary>
        /// Comes from MailListView.OnEditMail; while true, a tap changes selection instead of
        /// opening a report or marking the mail read.
        /// </summary>
        private bool _onEditMailFlag;
        
        /// <summary>
        /// Each subscription here has a matching removal in OnDisable, so a disabled cell stops
        /// reacting to list-wide and mail-change events.
        /// </summary>
        protected void OnEnable()
        {
            TouchButton.onClick.AddListener(OnTouchClick);
            SelectTog.onValueChanged.AddListener(OnTogChange);
            MailListView.OnEditMailList += OnEditCell;
            MailListView.OnEditMail += OnEditMail;
            MarkTog.onValueChanged.AddListener(OnToggleChange);
            MailManager.OnMailChanged += OnMailChange;
        }

        protected void OnDisable()
        {
            TouchButton.onClick.RemoveListener(OnTouchClick);
            SelectTog.onValueChanged.RemoveListener(OnTogChange);
            MailListView.OnEditMailList -= OnEditCell;
            MailListView.OnEditMail -= OnEditMail;
            MarkTog.onValueChanged.RemoveListener(OnToggleChange);
            MailManager.OnMailChanged -= OnMailChange;
        }

        private void OnMailChange(ProtoMailInfo mail)
        {
            // MailManager reports changes for any mail; only the one with this cell's id is
            // redrawn, and that redraw also clears the select toggle.
            if (mail.Id == _mailInfo.Id)
            {
                SetData(mail);
            }
        }

        private void OnToggleChange(bool arg0)
        {
            EDebug.Log("arg0=" + arg0);
            // Prevents a redundant save and notify. When SetData sets MarkTog.isOn to the stored
            // IsMark, any callback this fires carries that same value, so the comparison fails and
            // nothing is sent.
            if (_mailInfo.IsMark != arg0)
            {
                _mailInfo.IsMark = arg0;
                MailManager.SaveMail(_mailInfo);
                NotifyMarkMail notify = new NotifyMarkMail();
                // The notify takes a list of ids; a single cell sends just its own.
                notify.MailIds.Add(_mailInfo.Id);
                NoObjSingleton<PomeloClient>.Instance.Notify(CmdType.NotifyMarkMail, notify);
            }
        }

        private void OnEditMail(bool obj)
        {
            _onEditMailFlag = obj;
        }

        private void OnEditCell(bool obj)
        {
            // Changing isOn fires onValueChanged, so OnTogChange then reports this cell's new
            // selection through OnEditMailCell.
            SelectTog.isOn = obj;
        }

        private void OnTogChange(bool arg0)
        {
            Utility.SafePostEvent(OnEditMailCell, _mailInfo.Id, arg0);
        }

        private void OnTouchClick()
        {
            // Do Open MailReport
            EDebug.Log("OnTouchClick");
            if (_onEditMailFlag)
            {
                // The tap only flips selection and returns, leaving read state untouched.
                SelectTog.isOn = !SelectTog.isOn;
                Utility.SafePostEvent(OnEditMailCell, _mailInfo.Id, SelectTog.isOn);
                return;
            }

            // Info and System open nothing, and CollectResource and BattleMonster open their views
            // without the mail. In every case, including types not listed, execution continues to
            // the read handling below.
            switch (_mailInfo.MailType)
            {
                case MailType.Info:
                case MailType.System:
                    break;
                case MailType.Scout:
                    // Content is parsed again just before the mail is handed to the scout report
                    // view.
                    _mailInfo.ParseContent();
                    CODWindowManager.Instance.Open(UiViewEnum.ScoutReportView, _mailInfo);
                    break;
                case MailType.BattlePlayer:
                    CODWindowManager.Instance.Open(UiViewEnum.BattleReportView, _mailInfo);
                    break;
                case MailType.CollectResource:
                    CODWindowManager.Instance.Open(UiViewEnum.CollectionReportView);
                    break;
                case MailType.BattleMonster:
                    CODWindowManager.Instance.Open(UiViewEnum.MonsterReportView);
                    break;
            }
            
            // Runs only the first time: afterwards IsRead is true, so later taps neither save nor
            // send NotifyReadMail again.
            if (!_mailInfo.IsRead)
            {
                _mailInfo.IsRead = true;
                NewTag.gameObject.SetActive(!_mailInfo.IsRead);
                MailManager.SaveMail(_mailInfo);
                NotifyReadMail notify = new NotifyReadMail();
                notify.MailIds.Add(_mailInfo.Id);
                NoObjSingleton<PomeloClient>.Instance.Notify(CmdType.NotifyReadMail, notify);
            }
        }

        private void ScoutHandle()
        {
            // Without parsed scout content, the texts keep whatever values they already hold.
            if (_mailInfo == null || _mailInfo.ScoutContent == null)
            {
                return;
            }

            // CreateTime is integer-divided by 1000 before formatting, so 1,700,999 and 1,700,000
            // give the same value.
            TimeText.text = CommonUtils.TimeFormatYYYY_M_D_H_M(_mailInfo.CreateTime / 1000);

            // IsScouted selects the wording for being scouted over scouting, IsResourceField
            // selects the resource-field variant, and each description gets PlayerName.
            if (_mailInfo.ScoutContent.IsScouted)
            {
                NameText.text = LangUtil.GetString("IDS_Name_Mail_Combat_Be_Scouted");
                if (_mailInfo.ScoutContent.IsResourceField)
                {
                    InfoText.text = LangUtil.GetString("IDS_Name_Mail_Combat_Be_Scouted_Resource_Des", _mailInfo.ScoutContent.PlayerName);
                }
                else
                {
                    InfoText.text = LangUtil.GetString("IDS_Name_Mail_Combat_Be_Scouted_Des", _mailInfo.ScoutContent.PlayerName);
                }
            }
            else
            {
                NameText.text = LangUtil.GetString("IDS_Name_Mail_Combat_Scout_Success");
                if (_mailInfo.ScoutContent.IsResourceField)
                {
                    InfoText.text = LangUtil.GetString("IDS_Name_Mail_Combat_Scout_Resource_Des", _mailInfo.ScoutContent.PlayerName);
                }
                else
                {
                    InfoText.text = LangUtil.GetString("IDS_Name_Mail_Combat_Scout_Des", _mailInfo.ScoutContent.PlayerName);
                }
            }
        }

        private void PlayerBattleHandle()
        {
            // Both sides need at least one player; otherwise the row's texts are left unchanged.
            if (_mailInfo == null || _mailInfo.BattleContent == null || _mailInfo.BattleContent.AttPlayer == null || _mailInfo.BattleContent.DefPlayer == null || _mailInfo.BattleContent.AttPlayer.Count <= 0 || _mailInfo.BattleContent.DefPlayer.Count <= 0)
            {
                return;
            }

            TimeText.text = CommonUtils.TimeFormatYYYY_M_D_H_M(_mailInfo.CreateTime / 1000);

            String playerName = String.Empty;
            String titleKey = String.Empty;
            String descKey = String.Empty;
            // The keys come from the local side's list and the name from the other side's. Every
            // iteration overwrites them, so the last entry wins. For example, attackers [win,
            // lose] give Assault_Defeated.
            if (_mailInfo.SelfAttackSide())
            {
                foreach (var player in _mailInfo.BattleContent.AttPlayer)
                {
                    if (player.IsWin)
                    {
                        titleKey = "UI_Mail_List_Title_Assault_Win"; // 进攻成功
                        descKey = "UI_Mail_List_Desc_Assault_Win";    // 成功抢夺xx资源
                    }
                    else
                    {
                        titleKey = "UI_Mail_List_Title_Assault_Defeated";     // 进攻失败
                        descKey = "UI_Mail_List_Desc_Assault_Defeated";    // 惨遭xx的报复
                    }
                }

                // After the loop, playerName holds the last defender's name.
                foreach (var player in _mailInfo.BattleContent.DefPlayer)
                {
                    playerName = player.Name;
                }
            }
            else
            {
                foreach (var player in _mailInfo.BattleContent.DefPlayer)
                {
                    if (player.IsWin)
                    {
                        titleKey = "UI_Mail_List_Title_Defense_Win";      // 防守成功
                        descKey = "UI_Mail_List_Desc_Defense_Win";      // 成功抵挡xx的进攻
                    }
                    else
                    {
                        titleKey = "UI_Mail_List_Title_Defense_Defeated";      // 防守失败
                        descKey = "UI_Mail_List_Desc_Defense_Defeated";    // 基地被xx攻陷
                    }
                }

                foreach (var player in _mailInfo.BattleContent.AttPlayer)
                {
                    playerName = player.Name;
                }
            }

            NameText.text = LangUtil.GetString(titleKey);
            // The player name fills the description as it is.
            InfoText.text = LangUtil.GetString(descKey, playerName);
        }

        public void SetData(ProtoMailInfo mailInfo)
        {
            _mailInfo = mailInfo;
            _mailInfo.ParseContent();
            // Clearing selection on rebind fires OnTogChange if the toggle was on, which reports
            // the newly assigned mail id as unselected.
            SelectTog.isOn = false;
            NewTag.gameObject.SetActive(!mailInfo.IsRead);
            MarkTog.isOn = mailInfo.IsMark;
            // Other mail types only get the tag and toggles updated; their NameText, InfoText and
            // TimeText keep earlier values.
            switch (mailInfo.MailType)
            {
                case MailType.Scout:
                    ScoutHandle();
                    break;
                case MailType.BattlePlayer:
                    PlayerBattleHandle();
                    break;
            }
        }
    }
}
