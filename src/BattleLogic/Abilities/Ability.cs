/*
 * The base for an army entity's ability. Init builds a trigger and an ordered list of
 * target/effect pairs from data. TryToTrigger checks the trigger, then for each pair gathers
 * targets from the owner and applies the effect to them. Subclasses must call Init before
 * TryToTrigger, because Trigger and the list are set only there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BattleLogic.Abilities.Components;
using BattleLogic.Entities;
using BattleLogic.Model;

namespace BattleLogic.Abilities {
    public abstract class Ability {
        private List < KeyValuePair < Target, Effect >> TargetEffectList;
        private Trigger Trigger;
        protected ArmyEntity Owner;
        protected Ability () {}

        /// <summary>
        /// Pairs for which either Generate returns null are dropped without notice, so the list can
        /// be shorter than dataList; the remaining pairs keep their order.
        /// </summary>
        protected void Init (ArmyEntity owner, AbilityTrigger trigger, int triggerValue, List < TargetEffectData > dataList) {
            Owner = owner;
            Trigger = Trigger.Generate (trigger, triggerValue);
            TargetEffectList = new List < KeyValuePair < Target, Effect >> ();
            foreach (TargetEffectData data in dataList) {
                Target target = Target.Generate (data.Target, data.TargetValue);
                Effect effect = Effect.Generate (data.Effect, data.EffectValue);
                if (target != null && effect != null) {
                    TargetEffectList.Add (new KeyValuePair < Target, Effect > (target, effect));
                }
            }
        }

        /// <summary>
        /// 尝试去触发ability效果，如果表示invalid的话，那么就不触发，如果触发失败，也不触发
        /// </summary>
        public virtual bool TryToTrigger (TriggerFramePosition tfp) {
            if (!Trigger.Check (Owner, tfp)) {
                return false;
            }
            int applyCount = 0;
            // Returns true only if at least one pair found targets. For example, with two pairs
            // finding 0 and 3 targets, applyCount is 3, only the second effect is applied, and the
            // result is true. If the trigger passes but no targets are found, the result is false.
            foreach (var pair in TargetEffectList) {
                // Get must return a list, not null, since its Count is read directly.
                List < ArmyEntity > targetEntityList = pair.Key.Get (Owner);
                if (targetEntityList.Count <= 0) {
                    continue;
                }
                applyCount += targetEntityList.Count;
                pair.Value.Apply (targetEntityList, Owner);
            }
            if (applyCount > 0) {
                return true;
            }
            return false;
        }
    }
}
