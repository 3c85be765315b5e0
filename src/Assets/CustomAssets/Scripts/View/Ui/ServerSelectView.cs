/*
 * Lets the player pick a server host and port in three ways: from a list of toggles, from a
 * dropdown of names, or by typing into two input fields. Each of these writes into ModelView.Url
 * and ModelView.Port. Refresh builds the toggles and dropdown from ModelView.UrlNameInfoList and
 * copies the current Url and Port into the fields. OnEnable attaches the button and field handlers
 * and OnDisable removes them. On confirm, the saved last-server PlayerPrefs keys are reset and the
 * chosen host and port go to TicketServerLogin. Then the selection scene and this view are
 * destroyed and the loading scene is shown.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.Account;
using Assets.CustomAssets.Scripts.ModelView.UiModelView;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui
{
    public class ServerSelectView : Foundation.ModelView.ViewBase<ServerSelectModelView>
    {
        [SerializeField]
        protected GameObject ServerSelectScene; //选服场景

        [SerializeField]
        protected GameObject LoadingScene; //场景加载

        [SerializeField]
        protected Toggle TogglePrefab;

        [SerializeField]
        protected RectTransform ToggleParentRectTransform;

        [SerializeField]
        protected InputField UrlInputField;

        [SerializeField]
        protected InputField PortInputField;

        [SerializeField]
        protected Button ConfirmButton;

        [SerializeField]
        protected ToggleGroup ToggleGroup;

        [SerializeField]
        protected Toggle ReleaseUserCenter;

        [SerializeField]
        protected Toggle OverrideLogin;

        [SerializeField]
        protected Dropdown Options;

        [SerializeField]
        protected Button Confirm;

        /// <summary>
        /// Toggles built for UrlNameInfoList, kept across refreshes so the same list is passed back
        /// to AddChild each time.
        /// </summary>
        private readonly List<Toggle> _toggleList = new List<Toggle>();
        /// <summary>
        /// Links each toggle to its list entry, because a toggle's value callback receives only a
        /// bool; ProcessToggle overwrites entries and nothing removes them.
        /// </summary>
        private readonly Dictionary<Toggle, ServerSelectModelView.UrlNameInfo> _toggleUrlNameInfoDictionary = new Dictionary<Toggle, ServerSelectModelView.UrlNameInfo>();

        /// <summary>
        /// Evaluated on every access, so each read calls AddChild again with the current
        /// UrlNameInfoList and returns its result.
        /// </summary>
        private List<Toggle> PropsInfoModelViewList => _toggleList.AddChild(
            ModelView.UrlNameInfoList,
            TogglePrefab,
            ToggleParentRectTransform,
            Utility.AddChildAsLastSibling<Toggle>);

        /// <summary>
        /// Every refresh rebuilds the dropdown's server names and registers ChangeSelect again,
        /// so repeated refreshes stack listeners.
        /// </summary>
        protected override void Refresh(object dataChangedInfos = null)
        {
            // ProcessToggle is the per-toggle callback that binds one toggle to one UrlNameInfo
            // entry.
            PropsInfoModelViewList.RefreshComponentList(ModelView.UrlNameInfoList, ProcessToggle);

            UrlInputField.text = ModelView.Url;
            PortInputField.text = ModelView.Port.ToString();

            // Options are rebuilt in the same order as UrlNameInfoList, so a dropdown index maps
            // to the name ChangeSelect searches for.
            InitOptions();

            Options.onValueChanged.AddListener(ChangeSelect);

        }

        protected override void Init()
        {
        }

        private void OnReleaseUserCenterChange(bool value)
        {
        }

        private void OnOverrideLogin(bool value)
        {
        }

        protected void OnEnable()
        {
            // Both buttons share OnConfirmButtonClick, so either one commits the selection.
            Confirm.onClick.AddListener(OnConfirmButtonClick);
            ConfirmButton.onClick.AddListener(OnConfirmButtonClick);
            UrlInputField.onValueChanged.AddListener(OnUrlInputFieldChange);
            PortInputField.onValueChanged.AddListener(OnPortInputFieldChange);

        }

        /// <summary>
        /// Matches by display name, so when two entries share a name the last one in
        /// UrlNameInfoList wins. arg0 indexes Options.options, which InitOptions rebuilds from
        /// UrlNameInfoList.
        /// </summary>
        private void ChangeSelect(int arg0)
        {
            foreach (var ServerSelectModelView in ModelView.UrlNameInfoList)
            {
                if (ServerSelectModelView.Name == Options.options[arg0].text)
                {
                    ModelView.Url = ServerSelectModelView.Url;
                    ModelView.Port = ServerSelectModelView.Port;
                }
            }


        }

        private void InitOptions()
        {
            // Cleared first so entries from an earlier refresh don't pile up in the dropdown.
            Options.options.Clear();
            foreach (var ServerSelectModelView in ModelView.UrlNameInfoList)
            {
                Dropdown.OptionData data = new Dropdown.OptionData();
                data.text = ServerSelectModelView.Name;
                Options.options.Add(data);

            }


        }

        protected void OnDisable()
        {
            Confirm.onClick.RemoveListener(OnConfirmButtonClick);
            ConfirmButton.onClick.RemoveListener(OnConfirmButtonClick);
            UrlInputField.onValueChanged.RemoveListener(OnUrlInputFieldChange);
            PortInputField.onValueChanged.RemoveListener(OnPortInputFieldChange);

        }

        private void ProcessToggle(Toggle toggle, ServerSelectModelView.UrlNameInfo urlNameInfo)
        {
            // Listeners are removed before isOn is set below, so writing the initial state does
            // not run OnToggleValueChanged and overwrite ModelView.
            toggle.onValueChanged.RemoveAllListeners();
            // A toggle starts on only when both Url and Port match; for example, an entry with Url
            // "a" and Port 8080 is off while the model holds "a" and 80.
            toggle.isOn = urlNameInfo.Url == ModelView.Url && urlNameInfo.Port == ModelView.Port;
            toggle.GetComponentInChildren<Text>().text = urlNameInfo.Name;
            toggle.onValueChanged.AddListener(OnToggleValueChanged);
            toggle.group = ToggleGroup;
            // The indexer replaces any earlier entry for a reused toggle instead of throwing on
            // the duplicate key.
            _toggleUrlNameInfoDictionary[toggle] = urlNameInfo;
        }

        private void OnToggleValueChanged(bool value)
        {
            // Url is cleared on every change, so a toggle turning off leaves Url null until a
            // toggle turning on sets it again.
            ModelView.Url = null;
            if (!value)
                return;

            // The first active, switched-on toggle is searched from the dictionary keys because
            // the callback does not say which toggle fired.
            var activeToggle = _toggleUrlNameInfoDictionary.Keys.FirstOrDefault(pair => pair.gameObject.activeInHierarchy && pair.isOn);
            // With no active toggle, Url becomes null and Port becomes 0.
            ModelView.Url = activeToggle == null ? null : _toggleUrlNameInfoDictionary[activeToggle].Url;
            ModelView.Port = activeToggle == null ? 0 : _toggleUrlNameInfoDictionary[activeToggle].Port;
        }

        private void OnUrlInputFieldChange(string value)
        {
            // Any typed text, including an empty string, replaces Url directly.
            ModelView.Url = value;
        }

        private void OnPortInputFieldChange(string value)
        {
            int port;
            // Text that does not parse, such as "" or "80a", leaves Port at its previous value.
            if (int.TryParse(value, out port))
                ModelView.Port = port;
        }

        private void OnConfirmButtonClick()
        {
            //点击确认按钮，设置TicketServerLogin相关数据
            ClearLocalServerInfo();         // 清除缓存

            TicketServerLogin.ServerHost = ModelView.Url;
            TicketServerLogin.ServerPort = ModelView.Port;
            ServerSelectScene.SetActive(false);
            this.gameObject.SetActive(false);
            // Destroy takes effect at the end of the frame, so activating LoadingScene on the next
            // line still runs.
            GameObject.Destroy(ServerSelectScene);
            GameObject.Destroy(this.gameObject);
            LoadingScene.SetActive(true);
        }

        /// <summary>
        /// 选择服务器时清除相关缓存
        /// </summary>
        private void ClearLocalServerInfo()
        {
            // The id and port are reset to 0 and the host name to an empty string.
            PlayerPrefs.SetInt("LastGameServerId", 0);                                      //重置Id
            PlayerPrefs.SetString("LastGameServerHostName", string.Empty);                  //重置ip
            PlayerPrefs.SetInt("LastGameServerPort", 0);                                    //重置端口
        }


    }
}
