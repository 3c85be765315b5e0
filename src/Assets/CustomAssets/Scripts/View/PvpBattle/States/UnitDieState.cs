/*
 * Death state. On entry the unit stops, runs its death handling and plays the die animation, and
 * Update then waits 1.5 s before calling Cleanup.
 */
using Assets.CustomAssets.Scripts.View.PvpBattle.Entities;
using BattleLogic.StateMachine;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.View.PvpBattle.States
{
    public class UnitDieState : UnitStateBase
    {
        float _timer = 1.5f;

        public UnitDieState()
        {
        }

        public override void Enter()
        {
            _owner.StopMove();
            _owner.OnDead();
            _owner.Animator.SetTrigger("OnDie");
            // Reset on every entry, so a reused state instance waits the full 1.5 s again.
            _timer = 1.5f;
        }

        public override void Update()
        {
            if (_timer <= 0)
            {
                _owner.Cleanup();
            }
            else
            {
                _timer -= Time.deltaTime;
            }
        }

        public override void Exit()
        {
        }

        public override void OnStateEvent(BattleUnit sender)
        {
        }
    }
}
