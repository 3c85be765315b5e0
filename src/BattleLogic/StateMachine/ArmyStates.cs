/*
 * Drives an ArmyEntity through its states each logic tick. Idle, Chase and Fight read the owner's
 * TargetInfo and switch state through the owner. Chase moves toward the current target, and Fight
 * attacks on a cooldown derived from the army's Cd value. State<T> holds the name, owner, allowed
 * transitions and parent and sub state names. StateMachine fills these through Init and
 * ParentStateName. ArmyStateBase sends sub-state and parent-state moves through the owner's Fsm.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BattleLogic.Entities;
using BattleLogic.Model;
using FixedMath;

namespace BattleLogic.StateMachine
{
    // 士兵 状态基类
    public abstract class ArmyStateBase : State<ArmyEntity>
    {

        protected override bool EnterSubState()
        {
            // Acts only when a sub state name is set. It passes its own Name as the child's parent
            // so the child can come back here.
            if (_subStateName == null) return false;
            _owner.Fsm.ChangeState(_subStateName, Name);
            return true;
        }

        protected override bool ExitToParentState()
        {
            if (_parentStateName == null) return false;
            // Returns to the parent and gives the parent an empty parent name.
            _owner.Fsm.ChangeState(_parentStateName, string.Empty);
            return true;
        }

    }

    // 空闲状态
    public class ArmyIdleState : ArmyStateBase
    {
        public override void Enter()
        {
        }

        public override void Update()
        {
            // With no target info the army stays idle, and any hint other than Attack or Chase
            // also leaves it idle.
            if (_owner.TargetInfo == null) return;
            switch (_owner.TargetInfo.Hint)
            {
                case TargetHint.Attack:
                    _owner.ChangeState(ArmyState.Fight);
                    break;
                case TargetHint.Chase:
                    _owner.ChangeState(ArmyState.Chase);
                    break;
            }

        }

        public override void Exit()
        {
        }

        public override void OnStateEvent(ArmyEntity sender)
        {
        }
    }

    // 追踪状态
    public class ArmyChaseState : ArmyStateBase
    {
        private ArmyEntity _curTarget;

        public override void Enter()
        {
            // Reads TargetInfo without a null check, so TargetInfo must be set whenever this state
            // is entered.
            _curTarget = _owner.TargetInfo.Target;
        }

        public override void Update()
        {
            // Checks run in order: no target info goes to Idle, an Attack hint goes to Fight, and
            // a new target only notifies listeners on that tick without moving. Otherwise the army
            // takes one move step.
            if (_owner.TargetInfo == null) _owner.ChangeState(ArmyState.Idle);
            else if (_owner.TargetInfo.Hint == TargetHint.Attack) _owner.ChangeState(ArmyState.Fight);
            else if (_owner.TargetInfo.Target != _curTarget)
            {
                _curTarget = _owner.TargetInfo.Target;
                BattleHelper.Notify(_owner.OnChangeChaseTarget);
            }
            else _owner.SimpleMove();

        }

        public override void Exit()
        {
        }

        public override void OnStateEvent(ArmyEntity sender)
        {
        }
    }

    // 战斗状态
    public class ArmyFightState : ArmyStateBase
    {
        /// <summary>
        /// Holds the time left before the next attack. Reset to zero on entry, it lets the first
        /// Update attack at once.
        /// </summary>
        private Fix32 _cd;
        private ArmyEntity _curTarget;

        public override void Enter()
        {
            _cd = Fix32.Zero;
            _curTarget = _owner.TargetInfo.Target;
        }

        public override void Update()
        {
            if (_owner.TargetInfo == null) _owner.ChangeState(ArmyState.Idle);
            else if (_owner.TargetInfo.Hint == TargetHint.Chase) _owner.ChangeState(ArmyState.Chase);
            else _Attack();
        }

        /// <summary>
        /// 战斗中的攻击移动管理
        /// </summary>
        private void _Attack()
        {
            if (_cd <= Fix32.Zero)
            {
                // Target changes are handled only once the cooldown has run out, so a new target
                // picked mid-cooldown waits until the next attack.
                if (_curTarget != _owner.TargetInfo.Target)
                {
                    _owner.ChangeTargetInFight(ref _curTarget);
                    _curTarget = _owner.TargetInfo.Target;
                }

                // The cooldown restarts only when DoAttack reports success. It equals 60 divided
                // by Cd, so Cd 30 gives 2.
                if (_owner.DoAttack())
                    _cd = (Fix32)(60f / _owner.Data.Cd); // Atk Speed
            }
            else
            {
                // Counts down by the logic frame length. A value at or below zero counts as ready.
                _cd -= Timer.LogicDelta;
            }
        }

        /// <summary>
        /// 退出战斗
        /// </summary>
        public override void Exit()
        {
            // Any move out of Fight stops the ongoing attack, whichever state comes next.
            _owner.StopAttack();
        }

        public override void OnStateEvent(ArmyEntity sender)
        {
        }
    }

    public class ArmyDieState : ArmyStateBase
    {
        /// <summary>
        /// 进入死亡
        /// </summary>
        public override void Enter()
        {
        }

        public override void Update()
        {

        }

        public override void Exit()
        {
        }

        public override void OnStateEvent(ArmyEntity sender)
        {
        }
    }

    /// <summary>
    /// 是所有状态需要继承的基类
    /// </summary>
    public abstract class State<T>
    {
        /// <summary>
        /// Lists the state names this state may move to, and "*" allows any. It must be assigned
        /// before CanTransferTo runs.
        /// </summary>
        public List<string> TransferableStates;
        public Action<T> StateEnent;
        protected string _parentStateName;
        protected string _subStateName;
        protected T _owner;
        public string ParentStateName { set { _parentStateName = value; } }
        public string Name { get; protected set; }


        /// <summary>
        /// 子类需要重写的方法
        /// </summary>
        public abstract void Enter();
        public abstract void Update();
        public abstract void Exit();
        public abstract void OnStateEvent(T sender);

        internal void Init(string name, T owner)
        {
            // Subscribes OnStateEvent to StateEnent, so invoking the delegate reaches the subclass
            // handler.
            this.StateEnent += this.OnStateEvent;
            Name = name;
            this._owner = owner;
        }

        public virtual bool CanTransferTo(string stateName)
        {
            if (TransferableStates.Contains("*")) return true;
            return TransferableStates.Contains(stateName);
        }

        protected virtual bool EnterSubState()
        {
            return false;
        }

        protected virtual bool ExitToParentState()
        {
            return false;
        }
    }
}
