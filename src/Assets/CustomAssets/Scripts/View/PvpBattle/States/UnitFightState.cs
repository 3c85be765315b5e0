/*
 * Fight state. On entry the unit stops and its weapon is activated, every frame it aims at its
 * target, and on exit the weapon is deactivated, so firing ends with the state.
 */
using Assets.CustomAssets.Scripts.View.PvpBattle.Entities;
using BattleLogic.StateMachine;

namespace Assets.CustomAssets.Scripts.View.PvpBattle.States
{
    public class UnitFightState : UnitStateBase
    {
        public UnitFightState()
        {
        }

        public override void Enter()
        {
            _owner.StopMove();
            _owner.ActivateWeapon(true);
        }

        public override void Update()
        {
            _owner.AimToTarget();
        }

        public override void Exit()
        {
            _owner.ActivateWeapon(false);
        }

        public override void OnStateEvent(BattleUnit sender)
        {
        }
    }
}
