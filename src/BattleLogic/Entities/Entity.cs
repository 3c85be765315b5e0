/*
 * Base for battle objects, holding position, facing, the shared battle context and callbacks
 * raised on state changes, damage, entering battle, release and target changes.
 */
using System;
using BattleLogic.Model;
using FixedMath;

namespace BattleLogic.Entities
{
    public abstract class Entity
    {
        public BattleContext Context;
        public Action<ArmyState> OnChangeState;
        public Action<int> OnTakeDamage;
        public Action OnEnterBattle;
        public Action OnRelease;
        public Action OnChangeChaseTarget;
        public Action OnChangeAttackTarget;

        protected Entity()
        {
        }

        public Vector3F Position { get; set; }
        public Vector3F Forward { get; set; }

        /// <summary>
        /// Returns the SqrtMagnitude of the offset between the two positions.
        /// </summary>
        public Fix32 DistanceSqr(Entity other)
        {
            return (other.Position - Position).SqrtMagnitude;
        }
    }
}
