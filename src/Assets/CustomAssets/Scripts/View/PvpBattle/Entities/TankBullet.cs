/*
 * Tank shell view that sets a 0.3 s expiry when it wakes, then tweens linearly toward the target
 * and calls OnHit when the tween completes.
 */
using DG.Tweening;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.View.PvpBattle.Entities
{
    public class TankBullet : ProjectileRenderer
    {
        public TankBullet()
        {
        }

        private void Awake()
        {
            TimeToExpire = 0.3f;
        }

        public override void Fly()
        {
            var disDiff = TargetPos - transform.position;
            // The duration uses the distance minus 3. At a distance of 23 and a Speed of 10, the
            // tween covers all 23 units in 2 s.
            var remainTime = (disDiff.magnitude - 3) / Speed;

            transform.forward = disDiff;
            transform.DOMove(TargetPos, remainTime).SetEase(Ease.Linear).OnComplete(OnHit);
        }
    }
}
