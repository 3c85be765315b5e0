/*
 * A timed ability attached to a unit. It fires only at the FrameBuff position, at most once per
 * Interval, until Duration has passed since its start time, and then removes itself from its
 * owner. Adding a stack restarts both the duration and the interval clocks.
 */
using System;
using BattleLogic.Entities;
using BattleLogic.Model;
using FixedMath;

namespace BattleLogic.Abilities{

    /// <summary>
    /// Similar to Skill but cannot be cast for own.
    /// It generally provide some Triggers based on time.
    /// </summary>
    public sealed class Buff : Ability {
        private Fix32 _duration;
        private Fix32 _lastTime;
        private Fix32 _interval;
        private Fix32 _startTime;
        /// <summary>
        /// Trigger value 0 with the Buff trigger. Because _lastTime starts at zero, the first
        /// firing needs Timestamp to be at least Interval.
        /// </summary>
        public Buff(BuffData data, ArmyEntity owner, ArmyEntity from) {
            Init(owner, AbilityTrigger.Buff, 0, data.TargetEffectList);
            Data = data;
            From = from;
            OverlyingCount = 1;
            _lastTime = Fix32.Zero;
            _startTime = owner.Context.Service.BattleManager.Timestamp;
            _duration = (Fix32)data.Duration;
            _interval = (Fix32)data.Interval;
        }

        public BuffData Data { get; private set; }
        public int OverlyingCount { get;  private set; }
        public ArmyEntity From { get; private set; }
        public Boolean IsInterval {
            get { return Owner.Context.Service.BattleManager.Timestamp - _lastTime >= _interval; }
        }

        public Boolean IsExpired {
            get { return Owner.Context.Service.BattleManager.Timestamp - _startTime >= _duration; }
        }

        /// <summary>
        /// Expiry is checked before the interval, so an expired buff removes itself and never fires
        /// on that frame. _lastTime moves only when the base trigger succeeds.
        /// </summary>
        public override Boolean TryToTrigger(TriggerFramePosition tfp) {
            if (tfp != TriggerFramePosition.FrameBuff) {
                return false;
            }
            if (IsExpired) {
                Remove();
                return false;
            }
            if (!IsInterval) {
                return false;
            }
            if (!base.TryToTrigger(tfp)) {
                return false;
            }
            _lastTime = Owner.Context.Service.BattleManager.Timestamp;
            return true;
        }
        /// <summary>
        /// OverlyingCount starts at 1, so with Overlying 3 two calls succeed and later ones return
        /// false. Each success restarts the duration and lets the next FrameBuff fire once the
        /// interval test passes.
        /// </summary>
        public Boolean TryToAddOverlying() {
            if (OverlyingCount >= Data.Overlying) {
                return false;
            }
            _lastTime = Fix32.Zero;
            _startTime = Owner.Context.Service.BattleManager.Timestamp;
            OverlyingCount++;
            return true;
        }

        public void Remove() {
            Owner.RemoveBuff(this);
        }

    }

    
}
