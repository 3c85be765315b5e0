/*
 * Builds a one-button menu for the player's own returning scout march. Only slot 0 is filled, and
 * clicking it calls the inherited speed-up helper.
 */
namespace Assets.CustomAssets.Scripts.View.Ui.World.Delegate
{
    /// <summary>
    /// 我自己部队侦查返回
    /// </summary>
    class BuildingMenuDelegateMarchMyselfSpyReturn : BuildingMenuDelegateMarch
    {

        public BuildingMenuDelegateMarchMyselfSpyReturn(BuildingMenu owner) : base(owner) { }


        public override void Setup()
        {
            VarDelegate.SetButtonImg(0, "innercircle_sprite_701");
            VarDelegate.SetButtonText(0, 50513);

        }

        public override void OnBtn0Click()
        {
            MarchSpeedup();

        }

    }
}
