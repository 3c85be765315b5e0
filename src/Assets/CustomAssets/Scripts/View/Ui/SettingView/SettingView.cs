/*
 * Settings hub window with a row of toggles, a version line and a clock refreshed every frame from
 * server time. The selected section is held in _settingType, and UpdateView turns it into visible
 * content. In one version branch it shows the embedded AccountBind or OptionView objects, and in
 * the other it opens the account binding or options windows through CODWindowManager. Only the
 * Bind and Option sections have content, and every other section shows the build-locked tip.
 * Leaving through Back closes those windows before closing itself.
 */
using CustomAssets.Scripts.Foundation.VersionBranch;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.ModelView.Ui.SettingModelView;
using Assets.CustomAssets.Scripts.Foundation.Common;
using UnityEngine;
using UnityEngine.UI;
using CustomAssets.Scripts.View.Components;
using Assets.CustomAssets.Scripts.View.UiManager;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Foundation.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.SettingView
{
    public class SettingView : Window<SettingModelView>
    {
        /// <summary>
        /// Section chosen in this window. None means nothing is shown yet, and UpdateView returns
        /// without changes.
        /// </summary>
        public enum SettingType
        {
            None,
            Bind,
            Option,
            Team,
            Language,
            Service,
            Gift,
            TeamServer
        }

        [SerializeField]
        protected Button BackButton;
        [SerializeField]
        protected Text TimeText;
        [SerializeField]
        protected Text VersionText;
        [SerializeField]
        protected CodToggle BindButton;
        [SerializeField]
        protected CodToggle OptionButton;
        [SerializeField]
        protected CodToggle TeamButton;
        [SerializeField]
        protected CodToggle LanguageButton;
        [SerializeField]
        protected CodToggle ServiceButton;
        [SerializeField]
        protected CodToggle GiftButton;
        [SerializeField]
        protected CodToggle TermsServiceButton;
        [SerializeField]
        protected GameObject AccountBind;
        [SerializeField]
        protected Text TipText;
        [SerializeField]
        protected GameObject OptionView;

        private SettingType _settingType;

        protected override void Refresh(object dataChangedInfos = null)
        {
            VersionText.text = LangUtil.GetString("UI_Account_Text_Ver", Application.version);
            TimeText.text = LangUtil.GetString("UI_Account_Text_Time", CommonUtils.TimeFormatFull(Utility.GetServerTime()/1000));
        }

        /// <summary>
        /// Runs every frame, so the time line keeps moving while the window is open. Refresh sets
        /// the same text once, along with the version.
        /// </summary>
        public void Update()
        {
            TimeText.text = LangUtil.GetString("UI_Account_Text_Time", CommonUtils.TimeFormatFull(Utility.GetServerTime() / 1000));
        }

        protected override void Init()
        {
            // In the IsFuture branch the window starts with no section, so no child window opens
            // until a toggle is used. Otherwise the Bind section is shown at once.
            _settingType = VersionBranch.IsFuture ? SettingType.None : SettingType.Bind;
            UpdateView();
        }

        protected void OnEnable()
        {

            BackButton.onClick.AddListener(OnBackClick);
            // Assigning rather than using += replaces any earlier handler, so enabling the window
            // again does not stack calls.
            BindButton.onValueChanged = OnToggleClick;
            OptionButton.onValueChanged = OnToggleClick;
            TeamButton.onValueChanged = OnToggleClick;
            LanguageButton.onValueChanged = OnToggleClick;
            ServiceButton.onValueChanged = OnToggleClick;
            GiftButton.onValueChanged = OnToggleClick;
            TermsServiceButton.onValueChanged = OnToggleClick;
        }

        /// <summary>
        /// All seven toggles share this handler, which ignores the passed value and checks only
        /// Bind and Option. If both read on, OnBindClick runs first and OnOptionClick then
        /// overrides it, so Option wins. Changes to the other toggles cause no section change.
        /// </summary>
        private void OnToggleClick(bool obj)
        {
            if (BindButton.IsOn)
            {
                OnBindClick();
            }
            if (OptionButton.IsOn)
            {
                OnOptionClick();
            }
        }

        protected void OnDisable()
        {
           
            BackButton.onClick.RemoveListener(OnBackClick);
        }

        /// <summary>
        /// Child windows opened by UpdateView are closed first, so none outlives this window.
        /// </summary>
        private void OnBackClick()
        {
            CloseAllSettingPage();
            Close(WindowAni.CloseAniNone);
        }
        private void OnBindClick()
        {
            Debug.Log("OnBindClick");
            _settingType = SettingType.Bind;
            UpdateView();
        }
        private void OnOptionClick()
        {
            Debug.Log("OnOptionClick");
            _settingType = SettingType.Option;
            UpdateView();
        }
        private void OnTeamClick()
        {
            Debug.Log("OnTeamClick");
            _settingType = SettingType.Team;
            UpdateView();
        }
        private void OnLanguageClick()
        {
            Debug.Log("OnLanguageClick");
            _settingType = SettingType.Language;
            UpdateView();
        }
        private void OnServiceClick()
        {
            Debug.Log("OnServiceClick");
            _settingType = SettingType.Service;
            UpdateView();
        }
        private void OnGiftClick()
        {
            Debug.Log("OnGiftClick");
            _settingType = SettingType.Gift;
            UpdateView();
        }
            private void OnTeamServerClick()
        {
            Debug.Log("OnTeamServerClick");
            _settingType = SettingType.TeamServer;
            UpdateView();
        }
        private void UpdateView()
        {
            if (_settingType == SettingType.None)
                return;

            // Both embedded objects are hidden and the locked tip is set before the switch, so any
            // section without a case body ends up showing only the tip. For example, Team hides
            // both objects and leaves IDS_Name_Build_Locked shown.
            if (!VersionBranch.IsFuture)
            {
                AccountBind.SetActive(false);
                OptionView.SetActive(false);
                TipText.text = LangUtil.GetString("IDS_Name_Build_Locked");

                switch (_settingType)
                {
                    case SettingType.Bind:
                        AccountBind.SetActive(true);
                        TipText.text = string.Empty;
                        break;
                    case SettingType.Option:
                        OptionView.SetActive(true);
                        TipText.text = string.Empty;
                        break;
                    case SettingType.Team:
                        break;
                    case SettingType.Language:
                        break;
                    case SettingType.Service:
                        break;
                    case SettingType.Gift:
                        break;
                    case SettingType.TeamServer:
                        break;
                }
            }
            else
            {
                // CloseAllSettingPage runs first, so switching from Bind to Option closes the
                // account binding window before the options window opens.
                TipText.text = LangUtil.GetString("IDS_Name_Build_Locked");
                CloseAllSettingPage();

                switch (_settingType)
                {
                    case SettingType.Bind:
                        CODWindowManager.Instance.Open(UiViewEnum.AccountBinding);
                        TipText.text = string.Empty;
                        break;
                    case SettingType.Option:
                        CODWindowManager.Instance.Open(UiViewEnum.SettingOptions);
                        TipText.text = string.Empty;
                        break;
                    case SettingType.Team:
                        break;
                    case SettingType.Language:
                        break;
                    case SettingType.Service:
                        break;
                    case SettingType.Gift:
                        break;
                    case SettingType.TeamServer:
                        break;
                }
            }
        }

        /// <summary>
        /// Closes both child windows by id, calling CloseWindow even for a window that is not open.
        /// </summary>
        private void CloseAllSettingPage()
        {
            CODWindowManager.Instance.CloseWindow(UiViewEnum.AccountBinding);
            CODWindowManager.Instance.CloseWindow(UiViewEnum.SettingOptions);
        }
       
    }

}
