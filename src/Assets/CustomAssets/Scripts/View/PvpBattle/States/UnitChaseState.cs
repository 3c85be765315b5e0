/*
 * Chase state for a battle unit. Entering it starts the owner moving, while per-frame updates,
 * exit and state events do nothing.
 */
using Assets.CustomAssets.Scripts.View.PvpBattle.Entities;
using BattleLogic;
using BattleLogic.StateMachine;

namespace Assets.CustomAssets.Scripts.View.PvpBattle.States
{
    public class UnitChaseState : UnitStateBase
    {
        public UnitChaseState()
        {
        }

        public override void Enter()
        {
            _owner.StartMove();
        }

        public override void Update()
        {
        }

        public override void Exit()
        {
        }

        public override void OnStateEvent(BattleUnit sender)
        {
        }
    }
}
