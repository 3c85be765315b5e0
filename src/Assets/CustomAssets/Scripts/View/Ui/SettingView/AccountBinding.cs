/*
 * Shows the player's name and level, an overall account-safety line, and a bound or unbound line
 * for each of three login channels. It also offers bind, switch-account and new-game actions.
 * OnEnable attaches the button handlers, subscribes UpdateView to EventHelper.BindInfoChanged and
 * draws once; OnDisable detaches the same handlers. UpdateView reads PlayerModel.PlayerData and
 * its bindInfos dictionary, keyed by ChannelType cast to int. Bind and switch open the same
 * BindingAccountView window with different AccountOperateType values. New game asks for
 * confirmation, then erases all PlayerPrefs and quits the application.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.ModelView.Ui;
using UnityEngine;
using UnityEngine.UI;
using Assets.CustomAssets.Scripts.Model.Tip;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.View.UiManager;

namespace Assets.CustomAssets.Scripts.View.Ui.SettingView
{
    public class AccountBinding : Window<AccountBindingModelView>
    {
        [SerializeField]
        protected Text FacebookText;
        [SerializeField]
        protected Text GoogleText;
        [SerializeField]
        protected Text GameCenterText;
        [SerializeField]
        protected Text FirstBindRewardText;
        [SerializeField]
        protected Text BindStateText;
        [SerializeField]
        protected Text PlayerNameText;
        [SerializeField]
        protected Text PlayerLevelText;
        [SerializeField]
        protected Image PlayerIcon;
        [SerializeField]
        protected Button BindButton;
        [SerializeField]
        protected Button SwitchButton;
        [SerializeField]
        protected Button NewGameButton;
        [SerializeField]
        protected Button BtnRestartGame;

        [SerializeField]
        protected GameObject FirstBind;

        [SerializeField]
        protected Button BtnBack;

        protected void OnEnable()
        {
            BindButton.onClick.AddListener(OnBindClick);
            SwitchButton.onClick.AddListener(OnSwitchClick);
            NewGameButton.onClick.AddListener(OnNewGameClick);

            // BtnBack may be left unassigned, so the listener is only attached when it exists.
            if (this.BtnBack != null)
            {
                this.BtnBack.onClick.AddListener(CloseView);
            }

            // Subscribing here and unsubscribing in OnDisable means the view is redrawn on bind
            // changes only while it is enabled.
            Model.ClientSync.EventHelper.BindInfoChanged += UpdateView;

            // Draws the current player data right away rather than waiting for a BindInfoChanged
            // event.
            UpdateView();
        }

        protected void OnDisable()
        {
            BindButton.onClick.RemoveListener(OnBindClick);
            SwitchButton.onClick.RemoveListener(OnSwitchClick);
            NewGameButton.onClick.RemoveListener(OnNewGameClick);

            if (this.BtnBack != null)
            {
                this.BtnBack.onClick.RemoveListener(CloseView);
            }

            Model.ClientSync.EventHelper.BindInfoChanged -= UpdateView;

        }

        private void CloseView()
        {
            // Closes with no close animation, passing null as the second argument.
            Close(Foundation.UI.WindowAni.CloseAniNone, null);
        }

        /// <summary>
        /// 更新账号绑定界面(检查玩家数据，以此来决定更新信息)
        /// </summary>
        private void UpdateView()
        {


            // FirstBind is hidden on every update, whatever the player data holds.
            FirstBind.SetActive(false);


            PlayerLevelText.text = PlayerModel.PlayerData.CurrentLevel.ToString();
            PlayerNameText.text = PlayerModel.PlayerData.Name;

            // Any non-empty bindInfos shows the safe text; a null or empty dictionary shows the
            // risk text.
            if (PlayerModel.PlayerData.bindInfos != null && PlayerModel.PlayerData.bindInfos.Count > 0)
            {
                BindStateText.text = LangUtil.GetString("UI_Account_Text_AccountSafe");
            }
            else
            {
                BindStateText.text = LangUtil.GetString("UI_Account_Text_AccountRisk");
            }


            // Each channel line starts as unbound and is replaced below only when bindInfos holds
            // that channel's key. For example, if only (int)ChannelType.Google is present, the
            // Google Play line shows the bound text and the other two show unbound.
            string facebook = LangUtil.GetString("UI_Account_Text_Facebook") + ": " + LangUtil.GetString("UI_Account_Text_Unbind");
            string google = LangUtil.GetString("UI_Account_Text_GooglePlay") + ": " + LangUtil.GetString("UI_Account_Text_Unbind");
            string gameCenter = LangUtil.GetString("UI_Account_Text_GameCenter") + ": " + LangUtil.GetString("UI_Account_Text_Unbind");
            if (PlayerModel.PlayerData.bindInfos != null && PlayerModel.PlayerData.bindInfos.ContainsKey((int)ChannelType.Facebook))
            {
                // The rich-text color tag wraps only the bound label, not the channel name.
                facebook = LangUtil.GetString("UI_Account_Text_Facebook") + ": <color=#ff7800ff>" + LangUtil.GetString("UI_Account_Text_Binded") + "</color>";
            }
            if (PlayerModel.PlayerData.bindInfos != null && PlayerModel.PlayerData.bindInfos.ContainsKey((int)ChannelType.Google))
            {
                google = LangUtil.GetString("UI_Account_Text_GooglePlay") + ": <color=#ff7800ff>" + LangUtil.GetString("UI_Account_Text_Binded") + "</color>";
            }
            if (PlayerModel.PlayerData.bindInfos != null && PlayerModel.PlayerData.bindInfos.ContainsKey((int)ChannelType.GameCenter))
            {
                gameCenter = LangUtil.GetString("UI_Account_Text_GameCenter") + ": <color=#ff7800ff>" + LangUtil.GetString("UI_Account_Text_Binded") + "</color>";
            }
            FacebookText.text = facebook;
            GoogleText.text = google;
            GameCenterText.text = gameCenter;

            // The GameCenter line is filled in but then hidden, so only the other two channel
            // lines are visible.
            GameCenterText.gameObject.SetActive(false);
        }

        private void OnBindClick()
        {
            Debug.Log("OnBindClick");
            // Bind and switch differ only in the AccountOperateType passed to BindingAccountView.
            CODWindowManager.Instance.Open(UiViewEnum.BindingAccountView, Scripts.ModelView.Ui.SettingModelView.AccountOperateType.BindAccount);
        }

        private void OnSwitchClick()
        {
            Debug.Log("OnSwitchClick");
            CODWindowManager.Instance.Open(UiViewEnum.BindingAccountView, Scripts.ModelView.Ui.SettingModelView.AccountOperateType.SwitchAccount);
        }

        private void OnNewGameClick()
        {
            Debug.Log("OnNewGameClick");
            MessageBoxInfo messageBoxInfo = new MessageBoxInfo();
            messageBoxInfo.Contents = LangUtil.GetString("UI_Message_Text_New_Game_FPP");
            messageBoxInfo.ConfirmText = LangUtil.GetString("UI_Common_Confirm");
            messageBoxInfo.CancelText = LangUtil.GetString("UI_Common_Cancel");
            // StartNewGame runs only if the player confirms in the message box; cancelling leaves
            // the data untouched.
            messageBoxInfo.ConfirnAction = new System.Action(StartNewGame);
            MessageBoxManager.Show(messageBoxInfo);
        }

        private void StartNewGame()
        {
            Debug.Log("StartNewGame");
            // Deletes every PlayerPrefs key, including the last-server keys reset by the server
            // select view, before quitting.
            PlayerPrefs.DeleteAll();
            Application.Quit();
        }

        /// <summary>
        /// Left empty; the display is driven by UpdateView and the BindInfoChanged event.
        /// </summary>
        protected override void Refresh(object dataChangedInfos = null)
        {
        }
    }
}
