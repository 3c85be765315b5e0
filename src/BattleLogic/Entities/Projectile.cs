/*
 * Moves a shot in a straight line toward where its target stood when fired, and deals its attack
 * once it arrives.
 */
using BattleLogic.Model;
using FixedMath;

namespace BattleLogic.Entities
{
    public class Projectile : Entity
    {
        private AttackData _data;
        private Vector3F _targetPos;
        private float _speed;

        public bool IsHit { get; private set; }

        public void Update()
        {
            Position += Forward * _speed * Timer.LogicDelta;

            var diff = _targetPos - Position;
            var sqrMag = diff.SqrtMagnitude;
            // Counts as a hit once it has passed the target point (the offset now points backward)
            // or is within 2.25 by SqrtMagnitude; later movement of the target is not followed.
            if (Vector3F.Dot(diff, Forward) < Fix32.Zero || sqrMag < (Fix32) 2.25f)
            {
                IsHit = true;
                _data.Source.CalculateAttackDamage(_data);
            }
        }

        public void Fire(ArmyEntity from, ArmyEntity target, float speed)
        {
            Position = from.Position;
            _targetPos = target.Position;
            Forward = (_targetPos - Position).Normalized;
            _speed = speed;
            _data = new AttackData(from, target);
            IsHit = false;
        }
    }
}
