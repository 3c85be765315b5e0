/*
 * Idle state for a battle unit. Entering it stops movement, and updates, exit and state events are
 * no-ops, so the unit stays put until another state is entered.
 */
using Assets.CustomAssets.Scripts.View.PvpBattle.Entities;
using BattleLogic;
using BattleLogic.StateMachine;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.View.PvpBattle.States
{
    public class UnitIdleState : UnitStateBase
    {
        public UnitIdleState()
        {
        }

        public override void Enter()
        {
            _owner.StopMove();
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
