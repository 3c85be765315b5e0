/*
 * Lets the player bind, unbind or switch to a Facebook, Google Play Games or Game Center account,
 * choosing the path from the model view's operate type. In bind mode, a click on an already-bound
 * platform sends an unbind request. Otherwise a platform login runs, and LoginSuccess forwards the
 * returned id and name in a bind request. In switch mode, a confirmation box leads to a platform
 * login whose account is sent to the server for a bind check. The ServerPlatformBindInfo handler
 * then offers to overwrite, and confirming stores the account in PlayerPrefs and quits. While
 * enabled, button labels follow bindInfos whenever BindInfoChanged fires.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.ModelView.Ui.SettingModelView;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Com.Albetro.Cod.Protocol;
using static Com.Albetro.Cod.Protocol.ReqLogin.Types;
using Assets.CustomAssets.Scripts.Model.Player;
using UnityEngine;
using UnityEngine.UI;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Foundation.PlatformLogin;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.NetManager;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Model.Tip;

namespace Assets.CustomAssets.Scripts.View.Ui.SettingView
{
    public class BindAccountView : Window<BindAccountModelView>
    {
        [SerializeField]
        protected Button FacebookButton;
        [SerializeField]
        protected Button GooglePlayButton;
        [SerializeField]
        protected Button GameCenterButton;
        [SerializeField]
        protected Button BackButton;

        [SerializeField]
        protected Text FacebookText;
        [SerializeField]
        protected Text GooglePlayText;
        [SerializeField]
        protected Text GameCenterText;

        /// <summary>
        /// Names the platform the pending action is for. Every login and switch path sets it before
        /// starting, and LoginSuccess, GetAccountInfo and SwitchAccount read it when they run. A
        /// second click before a callback returns therefore changes which platform those later
        /// steps use.
        /// </summary>
        private ReqLogin.Types.PlatformType _clickPlatform; //点击处理的具体平台
        /// <summary>
        /// Kept across callbacks because the switch confirmation writes it to PlayerPrefs later; a
        /// failed bind-mode login leaves the previous value in place.
        /// </summary>
        private string _platformUserId;                 //账号Id
        /// <summary>
        /// Set alongside the id, but GetAccountInfo clears only the id, so after a failed switch
        /// login this still holds the last successful name.
        /// </summary>
        private string _platformUserName;               //账号名字
        

        /// <summary>
        /// Picks a Bind or Unbind label for each platform from bindInfos, which is keyed by the
        /// platform enum cast to int.
        /// </summary>
        protected override void Refresh(object dataChangedInfos = null)
        {
            // With no bind data, or in switch mode, every button reads as Bind. The early return
            // skips the per-platform lookups, which would throw on a null dictionary.
            if (PlayerModel.PlayerData.bindInfos == null || ModelView.OperateType == AccountOperateType.SwitchAccount)
            {
                FacebookText.text = LangUtil.GetString("UI_Account_Button_FBBind");
                GooglePlayText.text = LangUtil.GetString("UI_Account_Button_GPBind");
                GameCenterText.text = LangUtil.GetString("UI_Account_Button_GCBind");
                return;
            }
                

            // For example, if bindInfos holds only the Facebook key, Facebook shows Unbind while
            // Google Play and Game Center show Bind.
            if (PlayerModel.PlayerData.bindInfos.ContainsKey((int)ReqLogin.Types.PlatformType.Facebook))
            {
                FacebookText.text = LangUtil.GetString("UI_Account_Button_FBUnbind");
            }
            else
            {
                FacebookText.text = LangUtil.GetString("UI_Account_Button_FBBind");
            }
            if (PlayerModel.PlayerData.bindInfos.ContainsKey((int)ReqLogin.Types.PlatformType.GooglePlayGames))
            {
                GooglePlayText.text = LangUtil.GetString("UI_Account_Button_GPUnbind");
            }
            else
            {
                GooglePlayText.text = LangUtil.GetString("UI_Account_Button_GPBind");
            }
            if (PlayerModel.PlayerData.bindInfos.ContainsKey((int)ReqLogin.Types.PlatformType.GameCenter))
            {
                GameCenterText.text = LangUtil.GetString("UI_Account_Button_GCUnbind");
            }
            else
            {
                GameCenterText.text = LangUtil.GetString("UI_Account_Button_GCBind");
            }
        }

        /// <summary>
        /// Each listener and event handler added here is removed one for one in OnDisable, so a
        /// re-enabled window never holds duplicate subscriptions.
        /// </summary>
        protected void OnEnable()
        {
            BackButton.onClick.AddListener(OnBackClick);
            FacebookButton.onClick.AddListener(OnFacebookClick);
            GooglePlayButton.onClick.AddListener(OnGooglePlayClick);
            GameCenterButton.onClick.AddListener(OnGameCenterClick);
            EventHelper.BindInfoChanged += UpdateView;
            EventHelper.ServerPlatformBindInfo += GetServerPlatformInfo;
        }

        protected void OnDisable()
        {
            BackButton.onClick.RemoveListener(OnBackClick);
            FacebookButton.onClick.RemoveListener(OnFacebookClick);
            GooglePlayButton.onClick.RemoveListener(OnGooglePlayClick);
            GameCenterButton.onClick.RemoveListener(OnGameCenterClick);
            EventHelper.BindInfoChanged -= UpdateView;
            EventHelper.ServerPlatformBindInfo -= GetServerPlatformInfo;
        }

        /// <summary>
        /// Parameterless adapter so that Refresh can be attached to BindInfoChanged.
        /// </summary>
        private void UpdateView()
        {
            Refresh();
        }

        private void OnBackClick()
        {
            Debug.Log("OnBackClick");
            Close(WindowAni.CloseAniNone);
        }
        /// <summary>
        /// In bind mode, the current bindInfos decides between unbind and login. In switch mode, no
        /// bind check is made and the confirmation prompt is shown instead. Unlike the other two
        /// platforms, this login is started on any runtime platform.
        /// </summary>
        private void OnFacebookClick()
        {
            Debug.Log("OnFacebookClick");
            if (ModelView.OperateType == AccountOperateType.BindAccount)
            {
                if (PlayerModel.PlayerData.bindInfos != null && PlayerModel.PlayerData.bindInfos.ContainsKey((int)ReqLogin.Types.PlatformType.Facebook))
                {
                    // Unbinding needs no platform login, so _clickPlatform is left untouched here.
                    RequestNetManager.ReqPlatformUnbind(ReqLogin.Types.PlatformType.Facebook);
                }
                else
                {
                    _clickPlatform = ReqLogin.Types.PlatformType.Facebook;
                    Singleton<PlatformLoginController>.Instance.Login((int)PlatformType.Facebook, LoginSuccess);
                }
            }              
            else
            {
                _clickPlatform = ReqLogin.Types.PlatformType.Facebook;
                SwitchHandle();
            }
        }

        /// <summary>
        /// Handles the server's answer on whether a platform account is already bound. A bound
        /// account gets a summary of server, player name and level plus an overwrite warning, and
        /// only confirming that box reaches SwitchAccount.
        /// </summary>
        private void GetServerPlatformInfo(ResPlatformBindInfo res)
        {
            if (res != null && res.IsBinded)
            {
                string msg = LangUtil.GetString("UI_Message_Text_Old") + "  ";
                msg = msg + LangUtil.GetString("UI_Account_Text_Server", res.ServerName) + "  ";
                msg = msg + LangUtil.GetString("UI_Account_Text_Playername", res.PlayerName) + "  ";
                msg = msg + LangUtil.GetString("UI_Account_Text_Playerlv", res.PlayerLevel.ToString()) + "  ";
                msg = msg + LangUtil.GetString("UI_Message_Text_Overwrite") + "\n";
                var msgInfo = new MessageBoxInfo()
                {
                    Contents = msg,
                    ConfirmText = LangUtil.GetString("UI_Common_Confirm"),
                    ConfirnAction = SwitchAccount,
                };
                MessageBoxManager.Show(msgInfo);
            }
            else
            {
                // No ConfirnAction is set on this box, so confirming it does not call
                // SwitchAccount and the switch ends here.
                var msgInfo = new MessageBoxInfo()
                {
                    Contents = LangUtil.GetString("UI_Message_Text_Switch2"),
                    ConfirmText = LangUtil.GetString("UI_Common_Confrim"),
                };
                MessageBoxManager.Show(msgInfo);
            }
        }

        /// <summary>
        /// Stores the chosen platform, id and name under fixed PlayerPrefs keys and then quits the
        /// application. It uses the values left by the latest GetAccountInfo run.
        /// </summary>
        private void SwitchAccount()
        {
            //切换账号
            PlayerPrefs.SetInt("PlayerLoginPlatform", (int)_clickPlatform);
            PlayerPrefs.SetString("PlatformUserId", _platformUserId);
            PlayerPrefs.SetString("PlatformUserName", _platformUserName);
            // Unity writes pending PlayerPrefs changes to disk when the application quits, so the
            // three values above persist without an explicit Save.
            Application.Quit();
        }
        private void OnGooglePlayClick()
        {
            Debug.Log("OnGooglePlayClick");
            if (ModelView.OperateType == AccountOperateType.BindAccount)
            {
                if (PlayerModel.PlayerData.bindInfos != null && PlayerModel.PlayerData.bindInfos.ContainsKey((int)ReqLogin.Types.PlatformType.GooglePlayGames))
                {
                    RequestNetManager.ReqPlatformUnbind(ReqLogin.Types.PlatformType.GooglePlayGames);
                }
                else
                {
                    // Binding Google Play Games is attempted only on Android, and on other
                    // runtimes the click does nothing. The switch-mode branch below has no such
                    // check.
                    if(Application.platform == RuntimePlatform.Android)
                    {
                        _clickPlatform = ReqLogin.Types.PlatformType.GooglePlayGames;
                        Singleton<PlatformLoginController>.Instance.Login((int)PlatformType.GooglePlayGames, LoginSuccess);
                    }
                }
            }               
            else
            {
                _clickPlatform = ReqLogin.Types.PlatformType.GooglePlayGames;
                SwitchHandle();
            }
           
        }

        /// <summary>
        /// Login callback for bind mode. On success it copies the platform id and name from the
        /// login controller for _clickPlatform and asks the server to bind them. On failure it
        /// shows the controller's error text, but only if info exists.
        /// </summary>
        private void LoginSuccess(PlatformLoginActionType result)
        {
           
            if (result == PlatformLoginActionType.Success)
            {
                PlatformLoginInfo data = Singleton<PlatformLoginController>.Instance.GetInfo((int)_clickPlatform);
                if (data != null)
                {
                    this._platformUserId = data.ID;
                    this._platformUserName = data.Name;
                    // The bind request runs only when login info exists. The debug log below runs
                    // either way and prints whatever values are stored.
                    RequestNetManager.ReqPlatformBind(_clickPlatform, _platformUserId, _platformUserName);
                    MessageBoxManager.ShowFloatTip("Login success");
                }
                string str = string.Format("account id={0} |userName={1}", _platformUserId, _platformUserName);
                Debug.Log(str);
            }
            else
            {
                var data = Singleton<PlatformLoginController>.Instance.GetInfo((int)_clickPlatform);
                if (data != null)
                {
                    MessageBoxManager.ShowFloatTip("Login error="+ data.Error);
                }
            }
        }
        private void OnGameCenterClick()
        {
            Debug.Log("OnGameCenterClick");
            if (ModelView.OperateType == AccountOperateType.BindAccount)
            {
                if (PlayerModel.PlayerData.bindInfos != null && PlayerModel.PlayerData.bindInfos.ContainsKey((int)ReqLogin.Types.PlatformType.GameCenter))
                {
                    RequestNetManager.ReqPlatformUnbind(ReqLogin.Types.PlatformType.GameCenter);
                }
                else
                {
                    // Game Center binding is attempted only on an iPhone player runtime.
                    if (Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        _clickPlatform = ReqLogin.Types.PlatformType.GameCenter;
                        Singleton<PlatformLoginController>.Instance.Login((int)PlatformType.GameCenter, LoginSuccess);
                    }
                }
            }                
            else
            {
                _clickPlatform = ReqLogin.Types.PlatformType.GameCenter;
                SwitchHandle();
            }
        }

        /// <summary>
        /// Switch mode asks for confirmation first, and only the confirm action starts the platform
        /// login.
        /// </summary>
        private void SwitchHandle()
        {
            var msgInfo = new MessageBoxInfo()
            {
                Contents = LangUtil.GetString("UI_Message_Text_Switch1"),
                ConfirmText = LangUtil.GetString("UI_Common_Confirm"),
                CancelText = LangUtil.GetString("UI_Common_Cancel"),
                ConfirnAction = LoginPlatformAccount,
            };
            MessageBoxManager.Show(msgInfo);
        }
        /// <summary>
        /// Logs in to whichever platform _clickPlatform names at confirm time, with GetAccountInfo
        /// as the callback.
        /// </summary>
        private void LoginPlatformAccount()
        {
            Singleton<PlatformLoginController>.Instance.Login((int)_clickPlatform, GetAccountInfo);
        }

        /// <summary>
        /// Login callback for switch mode. It reads the platform account and shows either the
        /// account or the error as a float tip. It then asks the server whether that account is
        /// already bound.
        /// </summary>
        private void GetAccountInfo(PlatformLoginActionType result)
        {
            this._platformUserId = null;
            if (result == PlatformLoginActionType.Success)
            {
                PlatformLoginInfo data = Singleton<PlatformLoginController>.Instance.GetInfo((int)_clickPlatform);
                if (data != null)
                {
                    this._platformUserId = data.ID;
                    this._platformUserName = data.Name;
                }
                string str = string.Format("account id={0} |userName={1}", _platformUserId, _platformUserName);
                MessageBoxManager.ShowFloatTip(str);
            }
            else
            {
                // This failure tip shows the result enum name, not the controller's error text
                // that LoginSuccess uses.
                MessageBoxManager.ShowFloatTip("Login error="+ result.ToString());
            }

            // Checked after either branch; the id is cleared first, so only this login's id is checked.
            if (!string.IsNullOrEmpty(_platformUserId))
            {
                RequestNetManager.CheckPlatformBindInfo(_clickPlatform, _platformUserId, _platformUserName);
            }
            else
            {
                EDebug.Log("_platformUserId is null");
            }
        }
    }
}
