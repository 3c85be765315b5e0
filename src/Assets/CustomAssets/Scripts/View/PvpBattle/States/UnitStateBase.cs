/*
 * Common base for unit states over BattleUnit. It refuses a transition whenever the base state
 * rule refuses it or the state is flagged as mid-transition.
 */
using Assets.CustomAssets.Scripts.View.PvpBattle.Entities;
using BattleLogic.StateMachine;

namespace Assets.CustomAssets.Scripts.View.PvpBattle.States
{
    public abstract class UnitStateBase : State<BattleUnit>
    {
        bool _inTransition;

        protected UnitStateBase()
        {
        }

        public override bool CanTransferTo(string stateName)
        {
            if (!base.CanTransferTo(stateName)) return false;

            return !_inTransition;
        }
    }
}
