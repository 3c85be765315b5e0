/*
 * Extends the resource-point menu for a point where the player's own troops are collecting. The
 * refresh coroutine is turned on. Button 1 asks for confirmation and then recalls the march by its
 * id, while buttons 2 and 3 only show an unavailable tip.
 */
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.NetManager;
using Assets.CustomAssets.Scripts.Model.Tip;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.View.Ui.World.Delegate
{
    class BuildingMenuDelegateResourceMyself : BuildingMenuDelegateResource
    {
        
        //玩家自己的部队(视野范围内)
        public BuildingMenuDelegateResourceMyself(BuildingMenu owner) : base(owner)
        {
            // Turns on the periodic refresh of the remaining amount in SetupResBar.
            _isOccupy = true;
        }


        //资源点  与怪物点不一样的地方======================================
        protected override void SetupResUI()
        {
            VarDelegate.SetButtonImg(1, "icon_out");
            VarDelegate.SetButtonText(1, 50515);

            VarDelegate.SetButtonImg(2, "innercircle_sprite_501");
            VarDelegate.SetButtonText(2, 50506);

            VarDelegate.SetButtonImg(3, "icon_comander_details");
            VarDelegate.SetButtonText(3, 50505);
        }

        private void returnArmy()
        {
            Debug.Log("TODO:返回部队");
            // Uses the march id from the menu parameters; this runs only as the confirm action of
            // the dialog opened in OnBtn1Click.
            PlayerNetManager.ReturnMarch(VarDelegate.ModelView.MenuParam.marchInfo.MarchId);
        }
        /// <summary>
        /// Cancel action for the dialog; it does nothing beyond the dialog closing.
        /// </summary>
        private void cancelFun()
        {

        }
        public override void OnBtn1Click()
        {
            // No request is sent until the player confirms.
            MessageBoxManager.Show(new MessageBoxInfo
            {
                Contents = LangUtil.GetString("IDS_World_Troop_Return"),
                ConfirmText = LangUtil.GetString("UI_Common_Confirm"),
                ConfirnAction = returnArmy,
                CancelText = LangUtil.GetString("UI_Button_Cancel"),
                CancelAction = cancelFun
            });

        }
        public override void OnBtn2Click()
        {
            Debug.Log("TODO:采集加速面板 ");
            MessageBoxManager.ShowFloatTip(LangUtil.GetString("IDS_Error_Unavailable"));
        }

        public override void OnBtn3Click()
        {
            Debug.Log("TODO:指挥官详情面板");
            MessageBoxManager.ShowFloatTip(LangUtil.GetString("IDS_Error_Unavailable"));
        }

    }
}
