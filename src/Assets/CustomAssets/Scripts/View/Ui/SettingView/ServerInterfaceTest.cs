/*
 * Debug window that sends a hand-built request to the server. When Send is clicked, the typed
 * interface name and the key and value fields, paired by index, go to DebugClient.Request. Refresh
 * does nothing, since the window shows no model data.
 */
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.ModelView.Ui.SettingModelView;
using Assets.CustomAssets.Scripts.Foundation.Network.Socket;
using UnityEngine;
using UnityEngine.UI;
using Assets.CustomAssets.Scripts.Foundation.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.SettingView
{
    public class ServerInterfaceTest : Window<ServerInterfaceModelView>
    {
        [SerializeField]
        protected InputField InterfaceName;
        [SerializeField]
        protected Button SendBtn;

        [SerializeField]
        protected InputField[] KeyTexts;
        [SerializeField]
        protected InputField[] ValueTexts;

        [SerializeField]
        protected Button BackButton;

        protected override void Refresh(object dataChangedInfos = null)
        {
          
        }

        protected void OnEnable()
        {
            SendBtn.onClick.AddListener(OnSendClick);
            BackButton.onClick.AddListener(OnBackClick);
        }
        protected void OnDisable()
        {
            SendBtn.onClick.RemoveListener(OnSendClick);
            BackButton.onClick.RemoveListener(OnBackClick);
        }

        /// <summary>
        /// Pairs KeyTexts[i] with ValueTexts[i], so ValueTexts must be at least as long as
        /// KeyTexts. Rows with an empty key are skipped, and a repeated key keeps the value of its
        /// last row. For example, keys a, empty, a with values 1, 2, 3 give {a: 3}.
        /// </summary>
        private void OnSendClick()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            for (int i = 0; i < KeyTexts.Length; i++)
            {
                if (string.IsNullOrEmpty(KeyTexts[i].text))
                {
                    continue;
                }
                dict[KeyTexts[i].text] = ValueTexts[i].text;
            }
            string serverInterface = InterfaceName.text;
            DebugClient.Request(serverInterface, dict);
            Debug.Log("OnSendClick serverInterface=" + serverInterface);
        }
        private void OnBackClick()
        {
            Debug.Log("OnBackClick");
            Close(WindowAni.CloseAniNone);
        }
    }
}
