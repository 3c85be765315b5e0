/*
 * Sets up the building menu for the player's own scouting march while it is under way. Button 0
 * recalls the march and button 1 speeds it up, both through inherited BuildingMenuDelegateMarch
 * helpers.
 */
namespace Assets.CustomAssets.Scripts.View.Ui.World.Delegate
{
    /// <summary>
    /// 我自己部队侦查进行中
    /// </summary>
    class BuildingMenuDelegateMarchMyselfSpy:BuildingMenuDelegateMarch
    {
        public BuildingMenuDelegateMarchMyselfSpy(BuildingMenu owner) : base(owner) { }



        public override void Setup()
        {
            VarDelegate.SetButtonImg(0, "icon_retreat");
            VarDelegate.SetButtonText(0, 50512);


            VarDelegate.SetButtonImg(1, "innercircle_sprite_701");
            VarDelegate.SetButtonText(1, 50513);
        }

        public override void OnBtn0Click()
        {
            MarchRecall();

        }

        public override void OnBtn1Click()
        {
            MarchSpeedup();

        }
    }
}
