/*
 * A self-hiding notice for one mail, filled by an outside caller through SetData. Unlike the popup
 * window, it is a plain MonoBehaviour and hides itself with SetActive(false). SetData stamps
 * _openTime, stores and parses the mail, and then dispatches by mail type to a monster,
 * player-battle or scout handler. Each handler writes TitleText and DescText from LangUtil keys.
 * Update hides the object once the server time passes the stamp by more than 3000. JumpButton
 * marks the stored mail read both locally and on the server, then opens the mail list window for
 * it.
 */
using System;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Network.Socket;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using CustomAssets.Scripts.Model.Mail;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.View.UiManager;
using Com.Albetro.Cod.Protocol;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.Mail
{
    /// <summary>
    /// 邮件tip
    /// </summary>
    public class MailTipView : MonoBehaviour
    {
        #region Variables Define
        #region inspactor
        /// <summary>
        /// 图标类型
        /// </summary>
        [SerializeField]
        protected Image IconType;

        /// <summary>
        /// 标题
        /// </summary>
        [SerializeField]
        protected Text TitleText;
        /// <summary>
        /// Description line. Battle and scout handlers format it with the other player's name, and
        /// the monster handler passes no argument.
        /// </summary>
        [SerializeField]
        protected Text DescText;
        /// <summary>
        /// Opens the full mail list for the mail shown here.
        /// </summary>
        [SerializeField]
        protected Button JumpButton;
        #endregion

        #region management
        /// <summary>
        /// The mail last passed to SetData. It stays null until then, and while it is null the jump
        /// button does nothing.
        /// </summary>
        private ProtoMailInfo _currentMailInfo;

        /// <summary>
        /// Stamped only in SetData, so each new mail restarts the 3000 countdown checked in Update.
        /// </summary>
        private long _openTime;


        #endregion
        #endregion

        #region Classes Define
        #endregion

        #region Properties
        #endregion

        #region Functions
        #endregion

        #region Editor & Event
        /// <summary>
        /// Start runs once, so the jump listener is registered a single time even if the object is
        /// hidden and shown again.
        /// </summary>
        public void Start()
        {
            JumpButton.onClick.AddListener(OnJumpButtonClick);
        }

        private void OnJumpButtonClick()
        {
            if (_currentMailInfo != null)
            {
                // The read flag is set before SaveMail so the saved copy is already marked read.
                // The server notify then carries just this mail's Id in its MailIds list.
                _currentMailInfo.IsRead = true;
                MailManager.SaveMail(_currentMailInfo);
                NotifyReadMail notifyReadMail = new NotifyReadMail();
                notifyReadMail.MailIds.Add(_currentMailInfo.Id);
                NoObjSingleton<PomeloClient>.Instance.Notify(CmdWrapper.Types.CmdType.NotifyReadMail, notifyReadMail);
                // Opens MailListView on the Window layer with the default animation and passes the
                // mail as data. The tip itself is not hidden here.
                CODWindowManager.Instance.Open(UiViewEnum.MailListView, _currentMailInfo, WindowLayer.Window, WindowAni.DefaultOpen);
            }
        }

        /// <summary>
        /// Hiding instead of destroying keeps the object and its listener, so a later SetData can
        /// reuse it.
        /// </summary>
        public void Update()
        {
            if (Utility.GetServerTime() - _openTime > 3000)
            {
                gameObject.SetActive(false);
            }
        }
        #endregion

        #region Public Method
        /// <summary>
        /// A null mail is ignored entirely, keeping the previous mail, timer and texts.
        /// </summary>
        public void SetData(ProtoMailInfo mailInfo)
        {
            if (mailInfo == null)
            {
                return;
            }
            _openTime = Utility.GetServerTime();
            _currentMailInfo = mailInfo;
            _currentMailInfo.ParseContent();
            // Types outside these three cases leave the texts unchanged, even though the timer was
            // already restarted above.
            switch (_currentMailInfo.MailType)
            {
                case MailType.BattleMonster:
                    MonsterHandle();
                    break;
                case MailType.BattlePlayer:
                    PlayerBattleHandle();
                    break;
                case MailType.Scout:
                    ScoutHandle();
                    break;
            }
        }

        #endregion

        #region Private Method

        /// <summary>
        /// Unlike the popup window, the title here also depends on IsSuccess. The scouted side uses
        /// the Be_Scout Win or Lose keys, and the scouting side uses the Scout Win or Lose keys.
        /// The non-resource scouting description has its own notice key.
        /// </summary>
        private void ScoutHandle()
        {
            if (_currentMailInfo == null || _currentMailInfo.ScoutContent == null)
            {
                return;
            }
            if (_currentMailInfo.ScoutContent.IsScouted)
            {
                TitleText.text = LangUtil.GetString(_currentMailInfo.ScoutContent.IsSuccess ? "IDS_Mail_Notice_Title_Be_Scout_Win" : "IDS_Mail_Notice_Title_Be_Scout_Lose");
                if (_currentMailInfo.ScoutContent.IsResourceField)
                {
                    DescText.text = LangUtil.GetString("IDS_Name_Mail_Combat_Be_Scouted_Resource_Des", _currentMailInfo.ScoutContent.PlayerName);
                }
                else
                {
                    DescText.text = LangUtil.GetString("IDS_Name_Mail_Combat_Be_Scouted_Des", _currentMailInfo.ScoutContent.PlayerName);
                }
            }
            else
            {
                TitleText.text = LangUtil.GetString(_currentMailInfo.ScoutContent.IsSuccess ? "IDS_Mail_Notice_Title_Scout_Win" : "IDS_Mail_Notice_Title_Scout_Lose");
                if (_currentMailInfo.ScoutContent.IsResourceField)
                {
                    DescText.text = LangUtil.GetString("IDS_Name_Mail_Combat_Scout_Resource_Des", _currentMailInfo.ScoutContent.PlayerName);
                }
                else
                {
                    DescText.text = LangUtil.GetString("IDS_Mail_Notice_Content_Scout", _currentMailInfo.ScoutContent.PlayerName);
                }
            }
        }

        private void PlayerBattleHandle()
        {
            // The guard matches the popup's: both side lists must be present and non-empty, or the
            // texts stay untouched.
            if (_currentMailInfo == null || _currentMailInfo.BattleContent == null || _currentMailInfo.BattleContent.AttPlayer == null || 
                _currentMailInfo.BattleContent.DefPlayer == null || _currentMailInfo.BattleContent.AttPlayer.Count <= 0 || _currentMailInfo.BattleContent.DefPlayer.Count <= 0)
            {
                return;
            }
            string titleContent = string.Empty;
            string title = string.Empty;
            string desc = string.Empty;
            // The entries are walked the same last-one-wins way as in the popup. Here desc depends
            // only on the side, and only the title varies with IsWin.
            if (_currentMailInfo.SelfAttackSide())
            {
                foreach (var attPlayer in _currentMailInfo.BattleContent.AttPlayer)
                {
                    if (attPlayer.IsWin)
                    {
                        title = "IDS_Mail_Notice_Title_Attack_Win";
                        desc = "IDS_Mail_Notice_Content_Attack";
                    }
                    else
                    {
                        title = "IDS_Mail_Notice_Title_Attack_Lose";
                        desc = "IDS_Mail_Notice_Content_Attack";
                    }
                }
                foreach (var defPlayer in _currentMailInfo.BattleContent.DefPlayer)
                {
                    titleContent = defPlayer.Name;
                }
            }
            else
            {
                foreach (var defPlayer in _currentMailInfo.BattleContent.DefPlayer)
                {
                    if (defPlayer.IsWin)
                    {
                        title = "IDS_Mail_Notice_Title_Defense_Win";
                        desc = "IDS_Mail_Notice_Content_Defense";
                    }
                    else
                    {
                        title = "IDS_Mail_Notice_Title_Defense_Lose";
                        desc = "IDS_Mail_Notice_Content_Defense";
                    }
                }
                foreach (var attPlayer in _currentMailInfo.BattleContent.AttPlayer)
                {
                    titleContent = attPlayer.Name;
                }
            }

            TitleText.text = LangUtil.GetString(title);
            // The opponent's name is passed through LangUtil before being formatted into the
            // description, so a name that happens to equal a key would be replaced by that key's
            // text.
            DescText.text = LangUtil.GetString(desc, LangUtil.GetString(titleContent));
        }

        /// <summary>
        /// 处理野怪
        /// </summary>
        private void MonsterHandle()
        {
            // Parses the mail's Content directly as a MonsterReport rather than using
            // ParseContent's results. BattleResult true selects the win keys for both texts, and
            // the title reuses the player-attack title keys.
            var monsterReport = MonsterReport.Parser.ParseFrom(_currentMailInfo.Content);
            if (monsterReport == null)
            {
                return;
            }
            TitleText.text = LangUtil.GetString(monsterReport.BattleResult ? "IDS_Mail_Notice_Title_Attack_Win" : "IDS_Mail_Notice_Title_Attack_Lose");

            DescText.text = LangUtil.GetString(monsterReport.BattleResult ? "IDS_Mail_Notice_Title_Neutral_Win" : "IDS_Mail_Notice_Title_Neutral_Lose");
        }
        #endregion
    }
}
