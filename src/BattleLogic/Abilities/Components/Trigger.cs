/*
 * Triggers decide when an ability fires. Each Check returns true only at the frame position it
 * watches. Battle-start and time-interval triggers use FrameBefore, buffs use FrameBuff, and hit,
 * be-hit, kill and death reactions use FrameEnd, reading the caller's FrameState. Chance triggers
 * compare Value with a roll in [0, 100) from the shared seeded generator. Count and time triggers
 * keep their own counters per instance.
 */
using System;
using BattleLogic.Entities;
using BattleLogic.Model;
using BattleLogic.Abilities.Components.Triggers;
using FixedMath;

namespace BattleLogic.Abilities.Components{

    public abstract class Trigger {
        /// <summary>
        /// + 10 --> 10%
        /// + 20 --> 20% etc.
        /// like 1, 2, 3 ... -   no
        /// like 100, 200 etc.   yes
        /// </summary>
        protected int Value;
        public AbilityTrigger Type {get; protected set; }
        public abstract Boolean Check(ArmyEntity caller, TriggerFramePosition tfp);

        /// <summary>
        /// Types other than the nine listed return null.
        /// </summary>
        public static Trigger Generate(AbilityTrigger type, int value) {
            Trigger trigger = null;
            switch (type) {
                case AbilityTrigger.Buff:
                    trigger = new BuffTrigger();
                    break;
                case AbilityTrigger.HitChance:
                    trigger = new HitChanceTrigger();
                    break;
                case AbilityTrigger.BeHitChance:
                    trigger = new BeHitChanceTrigger();
                    break;
                case AbilityTrigger.HitCount:
                    trigger = new HitCountTrigger();
                    break;
                case AbilityTrigger.BeHitCount:
                    trigger = new BeHitCountTrigger();
                    break;
                case AbilityTrigger.DeathChance:
                    trigger = new DeathChanceTrigger();
                    break;
                case AbilityTrigger.KillChance:
                    trigger = new KillChanceTrigger();
                    break;
                case AbilityTrigger.TimeInterval:
                    trigger = new TimeIntervalTrigger();
                    break;
                case AbilityTrigger.BattleStartChance:
                    trigger = new BattleStartChanceTrigger();
                    break;
            }
            if (trigger != null) {
                trigger.Type = type;
                trigger.Value = value;
            }
            return trigger;
        }
        
    }

    namespace Triggers {
        public class BattleStartChanceTrigger : Trigger {
            /// <summary>
            /// One-shot: the first FrameBefore check clears the flag whether or not the roll
            /// succeeds.
            /// </summary>
            private Boolean _battleStart = true;
            public override Boolean Check(ArmyEntity caller, TriggerFramePosition tfp) {
                if (tfp != TriggerFramePosition.FrameBefore) {
                    return false;
                }
                if (!_battleStart) {
                    return false;
                }
                _battleStart = false;
                // NextDouble lies in [0, 1), so the roll lies in [0, 100). Value 30 passes about
                // 30% of the time, and Value 100 always passes.
                Boolean triggered = Value >= caller.Context.RanGen.NextDouble() * 100;
                if (triggered) {
                    return true;
                }
                return false;
            }
        }

        public class BeHitChanceTrigger : Trigger {
            public override Boolean Check(ArmyEntity caller, TriggerFramePosition tfp) {
                if (tfp != TriggerFramePosition.FrameEnd || caller.FrameState.BeHitFrom.Count == 0) {
                    return false;
                }
                int count = caller.FrameState.BeHitFrom.Count;
                // One roll per unit that hit the caller this frame. Three hits at Value 20 give 1
                // − 0.8³ ≈ 48.8%. Each roll advances the shared generator, so the number and order
                // of checks changes every later roll.
                while (count-- > 0) {
                    Boolean triggered = Value >= caller.Context.RanGen.NextDouble() * 100;
                    if (triggered) {
                        return true;
                    }
                }
                return false;
            }
        }

        public class BeHitCountTrigger : Trigger {
            private int BeHitCount;
            public override Boolean Check(ArmyEntity caller, TriggerFramePosition tfp) {

                if (tfp != TriggerFramePosition.FrameEnd || caller.FrameState.BeHitFrom.Count == 0) {
                    return false;
                }
                // Hits add up across frames. With Value 5 and 2 hits per frame, the count goes 2,
                // 4, 6, so it fires on the third frame. The counter then resets to 0, which drops
                // the extra hit.
                BeHitCount += caller.FrameState.BeHitFrom.Count;
                if (BeHitCount >= Value) {
                    BeHitCount = 0;
                    return true;
                }
                return false;
            }
        }

        public class BuffTrigger : Trigger {
            public override Boolean Check(ArmyEntity caller, TriggerFramePosition tfp) {
                // Fires at every FrameBuff. Interval and duration pacing are left to Buff.
                return tfp == TriggerFramePosition.FrameBuff;
            }
        }
        
        public class DeathChanceTrigger : Trigger {
            public override Boolean Check(ArmyEntity caller, TriggerFramePosition tfp) {
                // Rolls only in a frame where the caller has been marked dead.
                if (tfp != TriggerFramePosition.FrameEnd || !caller.FrameState.IsDead) {
                    return false;
                }
                double ranValue = caller.Context.RanGen.NextDouble() * 100;
                return Value >= ranValue;
            }
        }

        public class HitChanceTrigger : Trigger {
            public override Boolean Check(ArmyEntity caller, TriggerFramePosition tfp) {
                // One roll per frame in which the caller hit something, however many targets were
                // involved.
                if (tfp != TriggerFramePosition.FrameEnd || caller.FrameState.HitTarget == null) {
                    return false;
                }
                double ranValue = caller.Context.RanGen.NextDouble() * 100;
                return Value >= ranValue;
            }
        }

        public class HitCountTrigger : Trigger {
            private int _hitCount;
            public override Boolean Check(ArmyEntity caller, TriggerFramePosition tfp) {
                if (tfp != TriggerFramePosition.FrameEnd || caller.FrameState.HitTarget == null) {
                    return false;
                }
                // Counts frames with a hit, not damage instances. Value 3 fires on every third
                // such frame.
                if (++_hitCount >= Value) {
                    _hitCount = 0;
                    return true;
                }
                return false;
            }
        }

        public class KillChanceTrigger : Trigger {
            public override Boolean Check(ArmyEntity caller, TriggerFramePosition tfp) {
                // Rolls only when the unit the caller hit this frame was marked dead in that same
                // frame.
                if (tfp != TriggerFramePosition.FrameEnd || caller.FrameState.HitTarget == null || !caller.FrameState.HitTarget.FrameState.IsDead) {
                    return false;
                }
                double ranValue = caller.Context.RanGen.NextDouble() * 100;
                return Value >= ranValue;
            }
        }

        public class TimeIntervalTrigger : Trigger {
            /// <summary>
            /// Starts at zero, so the first firing needs Timestamp ≥ Value. After that, the timer
            /// restarts from the actual firing time, so when checks do not land exactly on
            /// multiples of Value, the firings drift later.
            /// </summary>
            private Fix32 LastTrigger = Fix32.Zero;
            public override Boolean Check(ArmyEntity caller, TriggerFramePosition tfp) {
                if (tfp != TriggerFramePosition.FrameBefore) {
                    return false;
                }
                if (caller.Context.Service.BattleManager.Timestamp - LastTrigger >= Value) {
                    LastTrigger = caller.Context.Service.BattleManager.Timestamp;
                    return true;
                }
                return false;
            }
        }
    }

    
}
