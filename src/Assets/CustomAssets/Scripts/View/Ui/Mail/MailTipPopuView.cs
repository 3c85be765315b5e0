/*
 * A self-closing popup window, bound to MailTipPopupModelView, that shows a one-line title and
 * description for the model view's current mail. Refresh passes control to UpdateView, which
 * parses the mail content and then branches on mail type. Player-battle and scout mails each have
 * a handler that writes both texts from LangUtil keys. Monster-battle mails leave the texts as
 * they were. Start wires the back button, and Start and OnEnable both stamp _openTime. Update
 * compares the server time against that stamp every frame and closes the window without animation
 * once the limit is passed.
 */
using System;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.ModelView.Ui.Mail;
using Com.Albetro.Cod.Protocol;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.Mail
{
    /// <summary>
    /// 邮件tip弹窗
    /// </summary>
    public class MailTipPopuView : global::Assets.CustomAssets.Scripts.Foundation.ModelView.Window<MailTipPopupModelView>
    {
        #region Variables Define
        #region inspactor
        /// <summary>
        /// 返回按钮
        /// </summary>
        [SerializeField]
        protected Button BackButton;
        /// <summary>
        /// Receives the localized title picked by the scout or player-battle handler.
        /// </summary>
        [SerializeField]
        protected Text TitleText;
        /// <summary>
        /// Receives the localized description, formatted with the other player's name.
        /// </summary>
        [SerializeField]
        protected Text DescText;
        #endregion

        #region management
        /// <summary>
        /// Server time when the popup was last shown; Update closes the popup once more than 3000
        /// elapse in server-time units, 3 seconds if those are milliseconds.
        /// </summary>
        private long _openTime;
        #endregion
        #endregion

        #region Classes Define
        #endregion

        #region Properties
        #endregion

        #region Functions
        /// <summary>
        /// The change info is ignored, so every refresh rebuilds both texts from the model view's
        /// current mail.
        /// </summary>
        protected override void Refresh(object dataChangedInfos = null)
        {
            UpdateView();
        }
        #endregion

        #region Editor & Event
        /// <summary>
        /// Start runs once per object, so the listener is added a single time. The stamp here
        /// covers the first show, and OnEnable covers later re-activations.
        /// </summary>
        void Start()
        {
            BackButton.onClick.AddListener(OnBackClick);

            _openTime = Utility.GetServerTime();
        }

        /// <summary>
        /// Restarts the auto-close countdown each time the popup's object becomes active again.
        /// </summary>
        void OnEnable()
        {
            _openTime = Utility.GetServerTime();
        }

        /// <summary>
        /// The manual close uses the same call as the timeout in Update: no close animation and no
        /// callback.
        /// </summary>
        private void OnBackClick()
        {
            Close(WindowAni.CloseAniNone, null);
        }

        void Update()
        {
            // The timer counts from when the popup is shown, so a refresh while the popup is open
            // does not extend its life.
            if (Utility.GetServerTime() - _openTime > 3000)
            {
                Close(WindowAni.CloseAniNone, null);
            }
        }
        #endregion

        #region Private Method

        /// <summary>
        /// The handlers read ScoutContent and BattleContent only after ParseContent has run on the
        /// same mail. BattleMonster matches an empty case, and any other type matches no case, so
        /// in both situations the texts keep their previous values.
        /// </summary>
        private void UpdateView()
        {
            ModelView.CurrentMailInfo.ParseContent();
            switch (ModelView.CurrentMailInfo.MailType)
            {
                case MailType.BattleMonster:
                    break;
                case MailType.BattlePlayer:
                    PlayerBattleHandle();
                    break;
                case MailType.Scout:
                    ScoutHandle();
                    break;
            }
        }


        /// <summary>
        /// Picks a title by who scouted whom and a description by whether the target was a resource
        /// field. That gives four key combinations, each formatted with ScoutContent.PlayerName. A
        /// missing mail or scout content returns early and leaves the texts unchanged.
        /// </summary>
        private void ScoutHandle()
        {
            if (ModelView.CurrentMailInfo == null || ModelView.CurrentMailInfo.ScoutContent == null)
            {
                return;
            }
            if (ModelView.CurrentMailInfo.ScoutContent.IsScouted)
            {
                TitleText.text = LangUtil.GetString("IDS_Name_Mail_Combat_Be_Scouted");
                if (ModelView.CurrentMailInfo.ScoutContent.IsResourceField)
                {
                    DescText.text = LangUtil.GetString("IDS_Name_Mail_Combat_Be_Scouted_Resource_Des", ModelView.CurrentMailInfo.ScoutContent.PlayerName);
                }
                else
                {
                    DescText.text = LangUtil.GetString("IDS_Name_Mail_Combat_Be_Scouted_Des", ModelView.CurrentMailInfo.ScoutContent.PlayerName);
                }
            }
            else
            {
                TitleText.text = LangUtil.GetString("IDS_Name_Mail_Combat_Scout_Success");
                if (ModelView.CurrentMailInfo.ScoutContent.IsResourceField)
                {
                    DescText.text = LangUtil.GetString("IDS_Name_Mail_Combat_Scout_Resource_Des", ModelView.CurrentMailInfo.ScoutContent.PlayerName);
                }
                else
                {
                    DescText.text = LangUtil.GetString("IDS_Name_Mail_Combat_Scout_Des", ModelView.CurrentMailInfo.ScoutContent.PlayerName);
                }
            }
        }

        private void PlayerBattleHandle()
        {
            // Both side lists must exist and hold at least one entry. Otherwise the method returns
            // and the texts stay as they were.
            if (ModelView.CurrentMailInfo == null || ModelView.CurrentMailInfo.BattleContent == null ||
                ModelView.CurrentMailInfo.BattleContent.AttPlayer == null || ModelView.CurrentMailInfo.BattleContent.DefPlayer == null ||
                ModelView.CurrentMailInfo.BattleContent.AttPlayer.Count <= 0 || ModelView.CurrentMailInfo.BattleContent.DefPlayer.Count <= 0)
            {
                return;
            }
            string titleContent = string.Empty;
            string title = string.Empty;
            string desc = string.Empty;
            // SelfAttackSide decides whose result counts. On the attack side, the attacker entries
            // choose the Assault win or defeat keys and a defender's name fills the text. On the
            // defense side the roles swap.
            if (ModelView.CurrentMailInfo.SelfAttackSide())
            {
                // Every entry overwrites title and desc, so with several attackers the last entry
                // decides. For example, [win, loss] ends with the Assault_Defeated keys.
                foreach (var attPlayer in ModelView.CurrentMailInfo.BattleContent.AttPlayer)
                {
                    if (attPlayer.IsWin)
                    {
                        title = "UI_Mail_List_Title_Assault_Win";
                        desc = "UI_Mail_List_Desc_Assault_Win";
                    }
                    else
                    {
                        title = "UI_Mail_List_Title_Assault_Defeated";
                        desc = "UI_Mail_List_Desc_Assault_Defeated";
                    }
                }
                // Likewise, only the last defender's Name is kept as the opponent name.
                foreach (var defPlayer in ModelView.CurrentMailInfo.BattleContent.DefPlayer)
                {
                    titleContent = defPlayer.Name;
                }
            }
            else
            {
                foreach (var defPlayer in ModelView.CurrentMailInfo.BattleContent.DefPlayer)
                {
                    if (defPlayer.IsWin)
                    {
                        title = "UI_Mail_List_Title_Defense_Win";
                        desc = "UI_Mail_List_Desc_Defense_Win";
                    }
                    else
                    {
                        title = "UI_Mail_List_Title_Defense_Defeated";
                        desc = "UI_Mail_List_Desc_Defense_Defeated";
                    }
                }
                foreach (var attPlayer in ModelView.CurrentMailInfo.BattleContent.AttPlayer)
                {
                    titleContent = attPlayer.Name;
                }
            }

            // The lists were checked to be non-empty, so the loops have always set title and desc
            // by this point.
            TitleText.text = LangUtil.GetString(title);
            // The opponent name fills the description as it is.
            DescText.text = LangUtil.GetString(desc, titleContent);
        }
        #endregion
    }
}
