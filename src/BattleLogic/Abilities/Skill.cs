/*
 * A skill attached to a unit that fires from its data's trigger at any frame position except
 * FrameBuff, gated by a cooldown. Count records how many times it has fired.
 */
using System;
using BattleLogic.Entities;
using BattleLogic.Model;
using FixedMath;

namespace BattleLogic.Abilities{

    /// <summary>
    /// When starting the battle, ArmyEntity will attach with Skill under their data structure.
    /// </summary>
    public sealed class Skill : Ability {
        private Fix32 _cooldown;
        private Fix32 _lastTime;
        public Skill(SkillData data, ArmyEntity owner) {
            Init(owner, data.Trigger, data.TriggerValue, data.TargetEffectList);
            Data = data;
            Count = 0;
            _lastTime = Fix32.Zero;
            _cooldown = (Fix32)data.Cooldown;
        }
        public SkillData Data { get; private set; }
        public int Count { get; private set; }
        /// <summary>
        /// The comparison is strict. After firing at 10 with Cooldown 2, the skill can fire again
        /// only once Timestamp exceeds 12. Because _lastTime starts at zero, the first firing needs
        /// Timestamp &gt; Cooldown.
        /// </summary>
        public Boolean IsCD { get { return Owner.Context.Service.BattleManager.Timestamp - _lastTime > _cooldown; } }
        public override Boolean TryToTrigger(TriggerFramePosition tfp) {
            
            if (tfp == TriggerFramePosition.FrameBuff) {
                return false;
            }
            if (!IsCD) {
                return false;
            }
            if (!base.TryToTrigger(tfp)) {
                return false;
            }
            // Count and the cooldown advance only after the base trigger succeeds, so a failed
            // check leaves the skill ready.
            Count++;
            _lastTime = Owner.Context.Service.BattleManager.Timestamp;
            return true;
        }

    }

    
}
