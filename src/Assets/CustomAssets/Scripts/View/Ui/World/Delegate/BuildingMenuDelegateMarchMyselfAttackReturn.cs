/*
 * Configures the world-map building menu for the player's own attack march on its way back. Button
 * 0 opens the march's army details and button 1 speeds the march up, both through helpers
 * inherited from BuildingMenuDelegateMarch.
 */
namespace Assets.CustomAssets.Scripts.View.Ui.World.Delegate
{
    /// <summary>
    /// 我自己部队返程
    /// </summary>
    class BuildingMenuDelegateMarchMyselfAttackReturn : BuildingMenuDelegateMarch
    {

        public BuildingMenuDelegateMarchMyselfAttackReturn(BuildingMenu owner) : base(owner)
        {
        }

        public override void Setup()
        {

            // Slot indices given to SetButtonImg and SetButtonText match the OnBtnNClick override
            // with the same number.
            VarDelegate.SetButtonImg(0, "icon_instruction");
            VarDelegate.SetButtonText(0, 50514);

            VarDelegate.SetButtonImg(1, "innercircle_sprite_701");

            VarDelegate.SetButtonText(1, 50513);


        }

        public override void OnBtn0Click()
        {

            MarchArmyDetail();

        }

        public override void OnBtn1Click()
        {

            MarchSpeedup();

        }

    }
}
