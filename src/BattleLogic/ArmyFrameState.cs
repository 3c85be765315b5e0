/*
 * Holds one army's per-frame combat flags and a queue of effects held back for later application.
 * ResetState clears the hit and death flags but leaves queued effects alone.
 * ApplyAndClearDelayEffect applies the queued effects in the order they were added, each with its
 * recorded source, then empties the queue.
 */
using System.Collections.Generic;
using BattleLogic.Abilities.Components;
using BattleLogic.Entities;
using BattleLogic.Model;
using FixedMath;

namespace BattleLogic
{
    public class ArmyFrameState
    {
        public ArmyEntity HitTarget;
        public bool IsDead;
        public List<ArmyEntity> BeHitFrom = new List<ArmyEntity>();
        
        private List<EffectItem> _delayEffectList = new List<EffectItem>();

        public void ResetState()
        {
            HitTarget = null;
            BeHitFrom.Clear();
            IsDead = false;
        }

        public void AddDelayEffect(Effect e, ArmyEntity f)
        {
            var item = new EffectItem
            {
                effect = e,
                from = f
            };
            
            _delayEffectList.Add(item);
        }

        /// <summary>
        /// All queued effects land on the one target passed in, whatever they were queued against.
        /// </summary>
        public void ApplyAndClearDelayEffect(ArmyEntity target)
        {
            foreach(var item in _delayEffectList)
            {
                item.effect.DoApply(target, item.from);
            }
            
            _delayEffectList.Clear();
        }

        private class EffectItem
        {
            public Effect effect;
            public ArmyEntity from;
        }
    }
}
