/*
 * Target classes decide which units an ability's effects land on. Generate maps an AbilityTarget
 * type to a subclass, stores Value, and returns null for unknown types. Each Get builds a fresh
 * list from the caller: its current attack target, itself, or units from the battle manager.
 * Nearest, farthest and range targets see only what GetNeighboursBy returns. Least-HP and
 * most-attack targets scan every entry of AliveTroops. A list is empty when nothing matches.
 */
using System;
using System.Collections.Generic;
using BattleLogic.Entities;
using BattleLogic.Model;
using BattleLogic.Abilities.Components.Targets;

namespace BattleLogic.Abilities.Components{

    public abstract class Target {
        /// <summary>
        /// The range subclasses use Value as a radius. The other subclasses ignore it.
        /// </summary>
        protected int Value;

        public AbilityTarget Type { get;  protected set; }
        public abstract List<ArmyEntity> Get(ArmyEntity caller);

        public static Target Generate(AbilityTarget type, int value) {
            Target target = null;
            switch (type) {
                case AbilityTarget.Attack:
                    target = new AttackTarget();
                    break;
                case AbilityTarget.Self:
                    target = new SelfTarget();
                    break;
                case AbilityTarget.RangeEnemy:
                    target = new RangeEnemyTarget();
                    break;
                case AbilityTarget.RangeAlly:
                    target = new RangeAlleyTarget();
                    break;
                case AbilityTarget.NearestEnemy:
                    target = new NearestEenemyTarget();
                    break;
                case AbilityTarget.FarthestEnemy:
                    target = new FarthestEnemyTarget();
                    break;
                case AbilityTarget.MostAtkEnemy:
                    target = new MostAtkEnemyTarget();
                    break;
                case AbilityTarget.LeastHpEnemy:
                    target = new LeastHpEnemyTarget();
                    break;
            }
            if (target != null) {
                target.Type = type;
                target.Value = value;
            }
            return target;
        }
    }

    namespace Targets {
        public class AttackTarget : Target {
            public override List<ArmyEntity> Get(ArmyEntity caller) {
                // The list holds the current target, and is empty if the caller has none. A
                // missing TargetInfo throws here.
                var list = new List<ArmyEntity>();
                ArmyEntity target = caller.TargetInfo.Target;
                if (target != null) {
                    list.Add(target);
                }
                return list;
            }
        }
        public class FarthestEnemyTarget : Target {
            /// <summary>
            /// Picks the enemy neighbour whose CompareTo against the current pick returns exactly
            /// 1. Ties keep the earlier neighbour. Unlike TargetSelector, this loop does not skip
            /// dead units.
            /// </summary>
            public override List<ArmyEntity> Get(ArmyEntity caller) {
                var list = new List<ArmyEntity>();
                List<EntityAndDistance> neighbours = caller.Context.Service.BattleManager.GetNeighboursBy(caller);
                EntityAndDistance furthest = null;
                foreach (var entityAndDistance in neighbours) {
                    ArmyEntity entity = (ArmyEntity)entityAndDistance.To;
                    if (entity.Side == caller.Side) {
                        continue;
                    }
                    if (furthest == null || entityAndDistance.CompareTo(furthest) == 1) {
                        furthest = entityAndDistance;
                    }
                }
                if (furthest != null) {
                    list.Add((ArmyEntity)furthest.To);
                }
                return list;
            }
        }
        public class LeastHpEnemyTarget : Target {
            public override List<ArmyEntity> Get(ArmyEntity caller) {
                var list = new List<ArmyEntity>();
                // AliveTroops is enumerated as key/value pairs, and only the value is used.
                var troops = caller.Context.Service.BattleManager.AliveTroops;
                ArmyEntity leastHpEnemy = null;
                foreach (var pair in troops) {
                    var entity = pair.Value;
                    if (entity.Side == caller.Side) {
                        continue;
                    }
                    // The strict comparison keeps the first enemy met, in enumeration order, among
                    // equal HP values.
                    if (leastHpEnemy == null || entity.RtData.Hp < leastHpEnemy.RtData.Hp) {
                        leastHpEnemy = entity;
                    }
                }
                if (leastHpEnemy != null) {
                    list.Add(leastHpEnemy);
                }
                return list;
            }
        }
        public class MostAtkEnemyTarget : Target {
            public override List<ArmyEntity> Get(ArmyEntity caller) {
                var list = new List<ArmyEntity>();
                var troops = caller.Context.Service.BattleManager.AliveTroops;
                ArmyEntity mostAtkEnemy = null;
                // maxAtk is seeded from the first enemy found, so an enemy is returned whenever
                // one exists. The comparison uses base Data.Atk, so ChangeAtk bonuses on RtData
                // are not counted.
                int maxAtk = 0;
                foreach (var pair in troops) {
                    var entity = pair.Value;
                    if (entity.Side == caller.Side) {
                        continue;
                    }
                    if (mostAtkEnemy == null) {
                        mostAtkEnemy = entity;
                        maxAtk = mostAtkEnemy.Data.Atk;
                    }
                    int entityAtk = entity.Data.Atk;
                    if (entityAtk > maxAtk) {
                        mostAtkEnemy = entity;
                        maxAtk = entityAtk;
                    }
                }
                if (mostAtkEnemy != null) {
                    list.Add(mostAtkEnemy);
                }
                return list;
            }
        }
        public class NearestEenemyTarget : Target {
            public override List<ArmyEntity> Get(ArmyEntity caller) {
                var list = new List<ArmyEntity>();
                List<EntityAndDistance> neighbours = caller.Context.Service.BattleManager.GetNeighboursBy(caller);
                EntityAndDistance nearest = null;
                foreach (var entityAndDistance in neighbours) {
                    ArmyEntity entity = (ArmyEntity)entityAndDistance.To;
                    if (entity.Side == caller.Side) {
                        continue;
                    }
                    // Mirrors the farthest search and keeps a neighbour only when CompareTo
                    // returns exactly -1.
                    if (nearest == null || entityAndDistance.CompareTo(nearest) == -1) {
                        nearest = entityAndDistance;
                    }
                }
                if (nearest != null) {
                    list.Add((ArmyEntity)nearest.To);
                }
                return list;
            }
        }
        public class RangeAlleyTarget : Target {
            public override List<ArmyEntity> Get(ArmyEntity caller) {
                var list = new List<ArmyEntity>();
                List<EntityAndDistance> neighbours = caller.Context.Service.BattleManager.GetNeighboursBy(caller);
                foreach (var entityAndDistance in neighbours) {
                    ArmyEntity entity = (ArmyEntity)entityAndDistance.To;
                    // Keeps same-side neighbours with DistanceSqr no greater than Value². Value 3
                    // admits DistanceSqr up to 9, boundary included.
                    if (entity.Side != caller.Side 
                       || entityAndDistance.DistanceSqr > Value * Value){
                        continue;
                    }
                    list.Add(entity);
                }
                return list;
            }
        }
        public class RangeEnemyTarget : Target {
            public override List<ArmyEntity> Get(ArmyEntity caller) {
                var list = new List<ArmyEntity>();
                List<EntityAndDistance> neighbours = caller.Context.Service.BattleManager.GetNeighboursBy(caller);
                foreach (var entityAndDistance in neighbours) {
                    ArmyEntity entity = (ArmyEntity)entityAndDistance.To;
                    // Same bounds as the ally version, but it keeps the other side: Value 3 admits
                    // enemies with DistanceSqr up to 9.
                    if (entity.Side == caller.Side 
                        || entityAndDistance.DistanceSqr > Value * Value) {
                        continue;
                    }
                    list.Add(entity);
                }
                return list;
            }
        }
        public class SelfTarget : Target {
            public override List<ArmyEntity> Get(ArmyEntity caller) {
                // Always exactly one element, the caller.
                return new List<ArmyEntity> { caller };
            }
        }
    }

    
}
