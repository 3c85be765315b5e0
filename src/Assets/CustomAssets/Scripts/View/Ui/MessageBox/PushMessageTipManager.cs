/*
 * Singleton whose one helper opens the mail tip popup window through CODWindowManager, passing the
 * ProtoMailInfo as the window's data, on the Popup layer with the default open animation.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.Tip;
using Assets.CustomAssets.Scripts.View.UiManager;
using Com.Albetro.Cod.Protocol;

namespace Assets.CustomAssets.Scripts.View.Ui.MessageBox
{
    public class PushMessageTipManager : Singleton<PushMessageTipManager>
    {
        protected void OnEnable()
        {
        }

        protected void OnDisable()
        {
        }

        private void OpenMailTipAction(ProtoMailInfo mailInfo)
        {
            CODWindowManager.Instance.Open(UiViewEnum.MailTipPopupView, mailInfo, Foundation.UI.WindowLayer.Popup, WindowAni.DefaultOpen);
        }
    }
}
