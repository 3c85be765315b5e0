/*
 * Extends the resource-point menu for a point held by another player. The refresh coroutine is
 * turned on, and buttons 1 to 3 attack, open the scout popup for the point, and show commander
 * details.
 */
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.View.UiManager;

namespace Assets.CustomAssets.Scripts.View.Ui.World.Delegate
{
    class BuildingMenuDelegateResourceEnemy : BuildingMenuDelegateResource
    {
        public BuildingMenuDelegateResourceEnemy(BuildingMenu menu) : base(menu)
        {
            // Turns on the one-second refresh of the remaining amount, which SetupResBar starts
            // only for occupied points.
            _isOccupy = true;
        }
        protected override void SetupResUI()
        {
            VarDelegate.SetButtonImg(1, "icon_attack");
            VarDelegate.SetButtonText(1, 50503);

            VarDelegate.SetButtonImg(2, "icon_spy");
            VarDelegate.SetButtonText(2, 50504);

            VarDelegate.SetButtonImg(3, "icon_comander_details");
            VarDelegate.SetButtonText(3, 50505);
        }


        public override void OnBtn1Click()
        {
            CommonAttack();
        }
        public override void OnBtn2Click()
        {
            //侦察
            CODWindowManager.Instance.Open(UiViewEnum.DetectView, VarDelegate.ModelView.Wpoint, WindowLayer.Popup, WindowAni.DefaultOpen);
        }

        public override void OnBtn3Click()
        {
            CommonCommanderDetail();
        }

    }
}
