/*
 * Fills the world building menu for a monster point. After the base setup it looks up the
 * monster's config by CfgId and shows its name. Button 0 opens the monster info popup for the
 * point, and button 1 starts the shared attack flow.
 */
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.View.UiManager;
using UFramework;

namespace Assets.CustomAssets.Scripts.View.Ui.World.Delegate
{
    class BuildingMenuDelegateMonster : BuildingMenuDelegate
    {

        public BuildingMenuDelegateMonster(BuildingMenu owner) : base(owner) { }

        public override void Setup()
        {
            base.Setup();
            // 敌人的
            if (VarDelegate.ModelView.Wpoint.MonsterData == null)
            {
                // A point without monster data keeps whatever the base setup put in the name text.
                return;
            }
            EnemyField enemyField = GdsManager.Instance.GetGds<Model.Gds.GdsEnemyField>().GetItemById(VarDelegate.ModelView.Wpoint.MonsterData.CfgId);
            VarDelegate.TextUserName.text = enemyField.Name;
        }

        public override void OnBtn0Click()
        {
            CODWindowManager.Instance.Open(UiViewEnum.MonsterInfo, VarDelegate.ModelView.Wpoint, WindowLayer.Popup, WindowAni.DefaultOpen);

        }

        public override void OnBtn1Click()
        {
            CommonAttack();
        }
    }
}
