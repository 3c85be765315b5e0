/*
 * Builds the battle HUD's side lists from the BattleService passed as window data. SetData clears
 * all four collections, sorts every alive troop into the red or blue list, and then posts a single
 * change event.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using BattleLogic;
using BattleLogic.Entities;
using System.Collections.Generic;

namespace Assets.CustomAssets.Scripts.ModelView.Ui
{
    public class PvpHudModelView : WindowModelViewBase
    {
        public BattleService BattleService;

        public List<ArmyEntity> FromHeroList = new List<ArmyEntity>();

        public List<ArmyEntity> RedHeroList = new List<ArmyEntity>();

        public List<ArmyEntity> BlueHeroList = new List<ArmyEntity>();

        public Dictionary<ArmyEntity, ArmyEntity> KillTargetHero = new Dictionary<ArmyEntity, ArmyEntity>();

        public override void SetData(object param)
        {
            BattleService = (BattleService)param;
            RedHeroList.Clear();
            BlueHeroList.Clear();
            // FromHeroList and KillTargetHero are only cleared here; nothing in this class fills
            // them.
            FromHeroList.Clear();
            KillTargetHero.Clear();

            foreach (var temp in BattleService.BattleManager.AliveTroops)
            {
                if (temp.Value.Side == WorldBattleSide.RED)
                {
                    RedHeroList.Add(temp.Value);
                }
                else
                {
                    BlueHeroList.Add(temp.Value);
                }
            }

            SafePostDataChangeEvent();
        }
    }
}
