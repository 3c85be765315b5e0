/*
 * Rename popup that validates the typed name with the server and then submits it. Each edit
 * restarts a 1.5 second debounce coroutine, and ending the edit checks at once. Each check shows a
 * checking icon and sends NotifyNameValidate; the verdict arrives through the
 * EventHelper.NameCheckResult event, which colors the tip text and swaps the status icons. The
 * confirm button sends ReqConfirmRename, and its reply goes through the same display; on success
 * the local player name is updated and the window closes. The pending coroutine handle _checkcor
 * is shared by the edit handler, the coroutine itself and OnDisable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.Network.Socket;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using CustomAssets.Scripts.ModelView.Ui.CommanderModelView;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Model.Tip;
using Assets.CustomAssets.Scripts.View.Components;
using Assets.CustomAssets.Scripts.View.UiManager;
using Com.Albetro.Cod.Protocol;
using CustomAssets.Scripts.View.Components;
using UFramework;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.CommanderView
{
    public class RenameView : Window<RenameModelView>
    {
        [SerializeField]
        protected Button BackBtn;
        [SerializeField]
        protected Button SureBtn;
        [SerializeField]
        protected Text DiamondNumTxt;
        [SerializeField]
        protected InputField InputBar;
        [SerializeField]
        protected Text Tips1;
        [SerializeField]
        protected Text Tips2;
        [SerializeField]
        protected Image GreenImg;
        [SerializeField]
        protected Image RedImg;
        [SerializeField]
        protected Image CheckingImg;
        [SerializeField]
        protected Image ErrorImg;

        /// <summary>
        /// Name length limits from the settings table. They are used only to build the tip text;
        /// this view does not check lengths itself.
        /// </summary>
        private int _max;
        private int _min;
        /// <summary>
        /// Sent as UseItem with the confirm request, along with _itemid when true. When false,
        /// Start shows the diamond price instead.
        /// </summary>
        private bool _haveitem;
        private long _itemid;

        private void Start()
		{
            BackBtn.onClick.AddListener(OnBackClick);
            SureBtn.onClick.AddListener(OnSureClick);
            InputBar.onValueChanged.AddListener(OnEditChange);
            InputBar.onEndEdit.AddListener(OnEditEnd);
            // NameLen must hold two integers separated by ';'. For example, "2;12" gives _min 2
            // and _max 12; any other shape makes the indexing or int.Parse throw.
            string[] sl = GdsManager.Instance.GetGds<GdsSetting>().GetItemById(1).NameLen.Split(';');
            _min = int.Parse(sl[0]);
            _max = int.Parse(sl[1]);
            Tips1.text = LangUtil.GetString("UI_Player_Text_NameLength", _min.ToString(), _max.ToString());

            if (_haveitem)
            {

            }
            else
            {
                int dPrice = GdsManager.Instance.GetGds<GdsSetting>().GetItemById(1).RenameCost;
                DiamondNumTxt.text = dPrice.ToString("n0");
            }
		}

        /// <summary>
        /// Subscribing here and unsubscribing in OnDisable limits result handling to the time the
        /// popup is shown.
        /// </summary>
        private void OnEnable()
		{
            EventHelper.NameCheckResult += NameCheckResult;
		}

        private void OnDisable()
		{
            EventHelper.NameCheckResult -= NameCheckResult;
            // Stops a pending debounce so no validation request is sent after the popup is hidden.
            if (_checkcor != null)
            {
                Utility.UtilityStopCoroutine(_checkcor);
                _checkcor = null;
            }
		}

        /// <summary>
        /// Called both for validation results and for the confirm reply. Failures show red text
        /// plus the red and error icons, while NameOk shows green text and the green icon. A value
        /// outside these cases leaves Tips2 unchanged but still shows the failure icons.
        /// </summary>
        private void NameCheckResult(RenameCheckResult obj)
		{
            string showstr = string.Empty;
            switch (obj)
            {
                case RenameCheckResult.NameErrorSize:
                    showstr = "UI_Player_Text_NameError3";
                    Tips2.text = "<color=#ff0000>" + LangUtil.GetString(showstr) + "</color>";
                    break;
                case RenameCheckResult.NameIllegal:
                    showstr = "UI_Player_Text_NameError2";
                    Tips2.text = "<color=#ff0000>" + LangUtil.GetString(showstr) + "</color>";
                    break;
                case RenameCheckResult.NameRepeated:
                    showstr = "UI_Player_Text_NameError1";
                    Tips2.text = "<color=#ff0000>" + LangUtil.GetString(showstr) + "</color>";
                    break;
                case RenameCheckResult.NameSameCurrent:
                    showstr = "UI_Player_Text_NameError4";
                    Tips2.text = "<color=#ff0000>" + LangUtil.GetString(showstr) + "</color>";
                    break;
                case RenameCheckResult.NameOk:
                    showstr = "UI_Player_Text_NameOK";
                    Tips2.text = "<color=#00ff00>" + LangUtil.GetString(showstr) + "</color>";
                    break;
            }
            ShowAni(obj == RenameCheckResult.NameOk);
		}

        private void ShowAni(bool useable)
		{
            // The checking icon shown by CheckName is hidden whatever the result.
            CheckingImg.gameObject.SetActive(false);
            if(useable)
			{
                GreenImg.gameObject.SetActive(true);
                RedImg.gameObject.SetActive(false);
                ErrorImg.gameObject.SetActive(false);
			}
            else
			{
                GreenImg.gameObject.SetActive(false);
                RedImg.gameObject.SetActive(true);
                ErrorImg.gameObject.SetActive(true);
			}
		}

        private void OnEditChange(string arg0)
        {
            // Every edit cancels the pending timer and starts a new one. For example, typing three
            // letters half a second apart sends one check, 1.5 seconds after the last letter.
            if (_checkcor != null)
            {
                Utility.UtilityStopCoroutine(_checkcor);
            }
            _checkcor = Utility.UtilityStartCoroutine(CheckTime());
        }

        private Coroutine _checkcor;
        private IEnumerator CheckTime()
        {
            yield return new WaitForSeconds(1.5f);
            CheckName();
            // Clears the shared handle once the check is sent, so OnEditChange and OnDisable do
            // not stop a finished coroutine.
            if (_checkcor != null)
            {
                Utility.UtilityStopCoroutine(_checkcor);
                _checkcor = null;
            }
        }

        /// <summary>
        /// No response callback is given, so the checking icon stays up until NameCheckResult runs.
        /// </summary>
        private void CheckName()
        {
            //ani
            CheckingImg.gameObject.SetActive(true);

            var req = new NotifyNameValidate();
            req.Name = InputBar.text;
            PomeloClient.Instance.Request(CmdWrapper.Types.CmdType.NotifyNameValidate, req, null);
        }

        /// <summary>
        /// Leaving the field checks at once, without waiting for the debounce.
        /// </summary>
        private void OnEditEnd(string arg0)
        {
            CheckName();
        }

        private void OnSureClick()
        {
            ReqConfirmRename req = new ReqConfirmRename();
            req.Name = InputBar.text;
            req.UseItem = _haveitem;
            // The item id is sent only when an item is used.
            if(_haveitem)
            {
                req.ItemEntityId = _itemid;
            }

            PomeloClient.Instance.Request(CmdWrapper.Types.CmdType.ReqConfirmRename, req, SureBackMsg);
        }

        private void SureBackMsg(byte[] obj)
        {
            // Shows the server verdict the same way as a validation result before acting on it.
            ResConfirmRename resp = ResConfirmRename.Parser.ParseFrom(obj);
            NameCheckResult(resp.Result);
            // Only NameOk updates the local player name from the current input text and closes the
            // popup. Any other result leaves the popup open with the error shown.
            if(resp.Result == RenameCheckResult.NameOk)
            {
                //修改成功
                PlayerModel.PlayerData.SetPlayerName(InputBar.text);
                Close(WindowAni.CloseAniNone);
            }
        }

        private void OnBackClick()
        {
            Close(WindowAni.CloseAniNone);
        }

        protected override void Refresh(object dataChangedInfos = null)
        {
            
        }
    }
}
