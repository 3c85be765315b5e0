/*
 * Chooses what an army unit attacks or chases on each update. AIComponent.Update stores the result
 * of TargetSelector.Select on the owner's TargetInfo, and the next Select reads it back. Select
 * keeps the old target while the owner is fighting, the target still matches the owner's target
 * rule, and it stays within 1.1 times the range. Otherwise Select rebuilds its caches from the
 * battle manager's neighbour list and then tries three things in order: attack a preferred enemy
 * in range, keep the old target, or chase the closest enemy.
 */
using System;
using BattleLogic.Model;
using BattleLogic.Entities;
using FixedMath;

namespace BattleLogic.AIComponents {

    /// <summary>
    /// Drives one unit. Its selector is bound to the same owner, so the unit's own TargetInfo is
    /// both the input and the output of selection.
    /// </summary>
    public class AIComponent {
        private ArmyEntity _owner;
        private TargetSelector _targetSelector;

        public AIComponent(ArmyEntity owner) {
            _owner = owner;
            _targetSelector = new TargetSelector(owner);
        }

        public void Update() {
            // Select can return null, so this clears the unit's target when nothing is found.
            _owner.TargetInfo = _targetSelector.Select();
        }
    }
    public class TargetInfo {
        public TargetHint Hint;
        public ArmyEntity Target;
    }

    public class TargetSelector {
        
        private ArmyEntity _owner;
        /// <summary>
        /// _mostHP and _leastHP are the extremes among in-range enemies, and _closest is the
        /// nearest of all available enemies. They persist until the next reset, so the
        /// keep-old-target check at the start of Select still sees the previous call's values.
        /// </summary>
        private ArmyEntity _mostHP;
        private ArmyEntity _leastHP;
        private EntityAndDistance _closest;

        private System.Collections.Generic.List<ArmyEntity> _inRange = new System.Collections.Generic.List<ArmyEntity>();
        private System.Collections.Generic.List<ArmyEntity> _avaliable = new System.Collections.Generic.List<ArmyEntity>();
        
        public TargetSelector(ArmyEntity owner) {
            _owner = owner;
        }

        private void ResetTargetCache() {
            _inRange.Clear();
            _avaliable.Clear();
            _mostHP = null;
            _leastHP = null;
            _closest = null;
        }
        
        /// <summary>
        /// Through ref, the owner's existing TargetInfo object is overwritten in place. A new
        /// object is created only when the owner had none.
        /// </summary>
        private void AttackTarget(ref TargetInfo info, ArmyEntity target) {
            if (info == null) {
                info = new TargetInfo();
            }
            info.Hint = TargetHint.Attack;
            info.Target = target;
        }
        private void ChaseTarget(ref TargetInfo info, ArmyEntity target) {
            if (info == null) {
                info = new TargetInfo();
            }
            info.Hint = TargetHint.Chase;
            info.Target = target;
        }

        public TargetInfo Select() {
            TargetInfo info = _owner.TargetInfo;
            // LeastHp and MostHp rules here compare against the caches left by the previous
            // Select, because ResetTargetCache has not run yet.
            if (info != null && IsPreferTarget(_owner.TargetInfo.Target) && OldTargetInRangeCheck()) {
                return _owner.TargetInfo;
            }

            ResetTargetCache();

            System.Collections.Generic.List<EntityAndDistance> neighbours = _owner.Context.Service.BattleManager.GetNeighboursBy(_owner);
            
            foreach (var entityAndDistance in neighbours) {
                var entity = entityAndDistance.To as ArmyEntity;
                // Non-army neighbours, allies and dead units are not available targets.
                if (entity == null || entity.Side == _owner.Side || entity.IsDead) {
                    continue;
                }
                _avaliable.Add(entity);
                
                // The strict comparison keeps the first of several equally distant enemies.
                if (_closest == null || _closest.DistanceSqr > entityAndDistance.DistanceSqr) {
                    _closest = entityAndDistance;
                }
                
                // Both sides are squared, so no square root is needed. Range 5 admits enemies up
                // to DistanceSqr 25, boundary included.
                if (entityAndDistance.DistanceSqr <= (Fix32)(_owner.Data.Range * _owner.Data.Range)) {
                    // Strict comparisons keep the first enemy found among equal HP values.
                    if (_mostHP == null || _mostHP.RtData.Hp < entity.RtData.Hp) {
                        _mostHP = entity;
                    }
                    if (_leastHP == null || _leastHP.RtData.Hp > entity.RtData.Hp) {
                        _leastHP = entity;
                    }
                    _inRange.Add(entity);
                }
            }
            if (AttackRangeCheck(ref info)) {
                return info;
            }

            // This is reached only when no enemy is within range, because AttackRangeCheck
            // succeeds whenever _inRange is non-empty.
            if (OldTargetInRangeCheck()) {
                return _owner.TargetInfo;
            }


            if (SearchTargetCheck(ref info)) {
                return info;
            }

            // Returning null makes Update clear the owner's target.
            return null;
        }

        private Boolean OldTargetInRangeCheck() {
            if (_owner.IsState(ArmyState.Fight) && !_owner.TargetInfo.Target.IsDead && IsOldTargetInRange(_owner.TargetInfo.Target)) {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Takes the first in-range enemy that matches the rule, in neighbour-list order. Otherwise
        /// it takes the closest enemy, which must itself be in range: some enemy is in range, and
        /// the closest is no farther than that one.
        /// </summary>
        private Boolean AttackRangeCheck(ref TargetInfo info) {
            if (_inRange.Count == 0) {
                return false;
            }
            foreach (var target in _inRange) {
                if (IsPreferTarget(target)) {
                    AttackTarget(ref info, target);
                    return true;
                }
            }
            AttackTarget(ref info, (ArmyEntity)_closest.To);
            return true;
        }

        /// <summary>
        /// Only the ClosestTarget move rule produces a chase. Every other rule leaves the unit
        /// without a target.
        /// </summary>
        private Boolean SearchTargetCheck(ref TargetInfo info) {
            if (_avaliable.Count == 0) {
                return false;
            }
            switch (_owner.RtData.TR.Move) {
                case TargetRuleMove.ClosestTarget:
                    ChaseTarget(ref info, (ArmyEntity)_closest.To);
                    return true;

                case TargetRuleMove.None:
                    return false;
                // bypass
                case TargetRuleMove.TacticalPoint:
                case TargetRuleMove.RandomPoint:
                default:
                    return false;
            }
        }

        /// <summary>
        /// Closest accepts any unit. The type rules match ArmyTargetType, and the HP rules accept
        /// only the exact cached extreme, compared with Equals.
        /// </summary>
        private Boolean IsPreferTarget(ArmyEntity target) {
            switch (_owner.RtData.TR.Target) {
                case TargetRuleTarget.Closest:
                    return true;
                case TargetRuleTarget.Soldier:
                    return target.Data.Type == ArmyTargetType.Soldier;
                case TargetRuleTarget.Tank:
                    return target.Data.Type == ArmyTargetType.Tank;
                case TargetRuleTarget.Mech:
                    return target.Data.Type == ArmyTargetType.Mech;
                case TargetRuleTarget.Airforce:
                    return target.Data.Type == ArmyTargetType.Airforce;
                case TargetRuleTarget.LeastHp:
                    return target.Equals(_leastHP);
                case TargetRuleTarget.MostHp:
                    return target.Equals(_mostHP);
                default:
                    return false;

            }
        }
        

        private Boolean IsOldTargetInRange(ArmyEntity target) {
            // SqrtMagnitude is compared with 1.21 × Range². For Range 5 the bound is 30.25,
            // against 25 in the fresh in-range test, so a kept target may move a little past the
            // normal range.
            Fix32 distance = (target.Position - _owner.Position).SqrtMagnitude;
            float scale = 1.1f * 1.1f;
            float value = scale * _owner.Data.Range * _owner.Data.Range;
            return distance <= (Fix32)value;
        }
    }

}
