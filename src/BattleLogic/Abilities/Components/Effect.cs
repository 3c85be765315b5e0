/*
 * Effects are what an ability does to its targets. Generate builds a subclass from an
 * AbilityEffect type and an integer Value. Apply either runs DoApply on each target at once or
 * queues the effect, together with its source, on each target's FrameState, depending on
 * IsDelayApply. The damage effects queue, while the buff and attack-change effects act at once.
 */
using System;
using System.Collections.Generic;
using BattleLogic.Entities;
using BattleLogic.Model;
using BattleLogic.Abilities.Components.Effects;
using FixedMath;

namespace BattleLogic.Abilities.Components{

    public abstract class Effect {

        /// <summary>
        /// Its meaning depends on the subclass: it is the argument to AddBuff, or a percentage for
        /// ChangeAtk.
        /// </summary>
        protected int Value;
        public AbilityEffect Type {
            get; protected set;}
        /// <summary>
        /// The instant effects will immediately applied to the target.
        /// The delayed effects will record the caller, take effect during the next battle frame.
        /// This avoid a-calls-b then b-calls-a, and for any frame position after this, it will lead to infinite loop.
        /// </summary>
        /// <param name="targetList">Target list.</param>
        /// <param name="from">From.</param>
        public void Apply(List<ArmyEntity> targetList, ArmyEntity from) {
            if (IsDelayApply()) {
                DelayApply(targetList, from);
            } else {
                InstantApply(targetList, from);
            }
        }
        private void InstantApply(List<ArmyEntity> targetList, ArmyEntity from) {
            foreach (var target in targetList) {
                DoApply(target, from);
            }
        }
        private void DelayApply(List<ArmyEntity> targetList, ArmyEntity from) {
            foreach (var target in targetList) {
                // The same Effect instance is queued on every target, paired with the source unit.
                target.FrameState.AddDelayEffect(this, from);
            }
        }
        public abstract void DoApply(ArmyEntity target, ArmyEntity from);
        /// <summary>
        /// return true when wanna delay apply.
        /// </summary>
        /// <returns><c>true</c>, if apply was delayed, <c>false</c> otherwise.</returns>
        protected abstract Boolean IsDelayApply();

        /// <summary>
        /// Types other than the four listed return null.
        /// </summary>
        public static Effect Generate(AbilityEffect type, int value) {
            Effect effect = null;
            switch (type) {
                case AbilityEffect.RatioDamage:
                    effect = new RatioDamageEffect();
                    break;
                case AbilityEffect.FixedDamage:
                    effect = new FixedDamageEffect();
                    break;
                case AbilityEffect.AddBuff:
                    effect = new AddBuffEffect();
                    break;
                case AbilityEffect.ChangeAtk:
                    effect = new ChangeAtkEffect();
                    break;
            }
            if (effect != null) {
                effect.Type = type;
                effect.Value = value;
            }
            return effect;
        }

    }

    namespace Effects {
        public class AddBuffEffect : Effect {
            public override void DoApply(ArmyEntity target, ArmyEntity from) {
                target.AddBuff(Value, from);
            }
            protected override Boolean IsDelayApply() {
                return false;
            }
        }

        public class ChangeAtkEffect : Effect {
            public override void DoApply(ArmyEntity target, ArmyEntity from) {
                
                // Value 120 gives a bonus of 0.2, so a base Atk of 50 adds 10 to RtData.Atk, and
                // Value 80 subtracts 10. The change is taken from Data.Atk rather than the current
                // value, so each application adds the same amount. The int cast truncates toward
                // zero.
                float bonus = (Value - 100.0f) / 100.0f;
                target.RtData.Atk += (int)(bonus * target.Data.Atk);
            }
            protected override Boolean IsDelayApply() {
                return false;
            }
        }
        
        public class FixedDamageEffect : Effect {
            public override void DoApply(ArmyEntity target, ArmyEntity from) {
            }
            protected override Boolean IsDelayApply() {
                return true;
            }
        }

        public class RatioDamageEffect : Effect {
            public override void DoApply(ArmyEntity target, ArmyEntity from) {
                // Damage is GetAtk × Size × the restraint factor. For example, atk 10, size 5 and
                // factor 1.5 give 75. GetDamageFactor returns 1.0 when no restraint entry exists,
                // and ApplyDamage ignores damage whose integer part is 0 or less.
                int num = from.RtData.Size;
                int atk = from.GetAtk(target);
                int damageType = from.Data.DamageType;
                int armorType = target.Data.ArmorType;
                float fator = BattleHelper.GetDamageFactor(damageType, armorType);
                Fix32 damage = (Fix32)(atk * num * fator);
                BattleHelper.ApplyDamage(damage, from, target);
                
            }
            protected override Boolean IsDelayApply() {
                return true;
            }
        }

    }

    
}
