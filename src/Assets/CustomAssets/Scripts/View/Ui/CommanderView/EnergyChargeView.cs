/*
 * Popup for buying stamina. On start it reads the cost and the restored amount from the settings
 * table row with id 1 and shows both. Pressing buy opens a confirmation message box, and only the
 * confirm callback sends the purchase. The purchase goes out as a one-way notify with an empty
 * message, so this window neither waits for a reply nor updates any display itself.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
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
using CustomAssets.Scripts.View.Components;
using Com.Albetro.Cod.Protocol;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.CommanderView
{
    /// <summary>
    /// 购买体力
    /// </summary>
    public class EnergyChargeView : Window<EnergyChargeModelView>
    {
        [SerializeField]
        protected Button BackBtn;
        [SerializeField]
        protected Button BuyBtn;
        [SerializeField]
        protected Text TitleTxt;
        [SerializeField]
        protected Text DetailTxt;
        [SerializeField]
        protected Text EnergyTxt;
        [SerializeField]
        protected Text NumTxt;

        /// <summary>
        /// Stamina restored per purchase, copied from StaminaValue and used only for display.
        /// </summary>
        private int _energy;

        private void Start()
        {
            BackBtn.onClick.AddListener(OnBackClick);
            BuyBtn.onClick.AddListener(OnBuyClick);

            int costNum = GdsManager.Instance.GetGds<GdsSetting>().GetItemById(1).StaminaCost;
            int recoverNum = GdsManager.Instance.GetGds<GdsSetting>().GetItemById(1).StaminaValue;

            _energy = recoverNum;
            // The "n0" format adds group separators and no decimals, so 1500 shows as "1,500"
            // under a culture that uses commas.
            EnergyTxt.text = LangUtil.GetString("UI_Res_Text_StaminaRestore", _energy.ToString("n0"));
            // The "0" format prints the cost without separators. OnBuyClick reuses this text in
            // its prompt, so the prompt always matches the label.
            NumTxt.text = "" + costNum.ToString("0");
        }

        private void OnBackClick()
        {
            Close(WindowAni.CloseAniNone);    
        }

        private void OnBuyClick()
        {
            MessageBoxInfo mInfo = new MessageBoxInfo();
            // The prompt is the localized lead-in, the cost text and a localized item name, joined
            // with no spaces between them.
            mInfo.Contents = string.Format("{0}{1}{2}", 
                LangUtil.GetString("UI_Message_Text_StaminaRestore"),
                NumTxt.text,
                LangUtil.GetString("IDS_Name_Item_18"));
            mInfo.ConfirmText = LangUtil.GetString("UI_Common_Confirm");
            mInfo.CancelText = LangUtil.GetString("UI_Common_Cancel");
            mInfo.IconName = "icon_energy";
            mInfo.Name = LangUtil.GetString("UI_Res_Title_Stamina");
            mInfo.MessageTypo = MessageTipType.ItemLikeTips;
            // BuySure runs only when the player confirms; choosing cancel sends nothing.
            mInfo.ConfirnAction = BuySure;
            MessageBoxManager.Show(mInfo);  
        }

        private void BuySure()
        {
            var v = new NotifyBuyPlayerPoint();
            // Uses Notify with no response handler, so no result comes back to this view and the
            // window stays open.
            NoObjSingleton<PomeloClient>.Instance.Notify(CmdWrapper.Types.CmdType.NotifyBuyPlayerPoint, v);    
        }

        protected override void Refresh(object dataChangedInfos = null)
        {
            
        }
    }
}
