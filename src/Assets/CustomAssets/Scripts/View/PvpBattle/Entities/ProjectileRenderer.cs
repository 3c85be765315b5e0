/*
 * Gives the pooled projectile visuals fired by units. Every projectile receives a target point, a
 * speed and an owner id through Init, and Fly then tweens it toward the target with DOTween. When
 * the tween completes, OnHit hands the object back to the shared spawn pool after TimeToExpire and
 * spawns the hit effect, if one is set, at the impact point. SimpleBullet travels in a straight
 * line, and SimpleMissile follows a curved path.
 */
using System;
using Assets.CustomAssets.Scripts.Model;
using DG.Tweening;
using PathologicalGames;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.View.PvpBattle.Entities
{
    public class SimpleBullet : ProjectileRenderer
    {
        private LineRenderer _trail;


        void Start()
        {
            _trail = GetComponent<LineRenderer>();
            TimeToExpire = 0.02f;
        }

        void Update()
        {
        }

        public override void Fly()
        {
            Vector3 distanceVec = TargetPos - transform.position;
            // Travel time is measured over the distance minus 3 units, for example 23 units at a
            // speed of 10 takes 2 seconds.
            float cost = (distanceVec.magnitude - 3.0f) / Speed;
            transform.forward = distanceVec;
            float arriveTime = cost;
            transform.DOMove(TargetPos, arriveTime).SetEase(Ease.Linear).OnComplete(OnHit);
        }
    }

    public class SimpleMissile : ProjectileRenderer
    {
        private TrailRenderer _renderer;

        void Awake()
        {
            _renderer = GetComponent<TrailRenderer>();
            // The despawn delay equals the trail's lifetime.
            TimeToExpire = _renderer.time;
        }

        public override void Fly()
        {
            var distanceVec = TargetPos - transform.position;
            float arrivalTime = distanceVec.magnitude / Speed;

            transform.forward = distanceVec;

            float distance = distanceVec.magnitude;
            // An integer range that excludes its top value, so the result picks one of the three
            // bend directions: up, right or left.
            int plusOrMinus = UnityEngine.Random.Range(0, 3);
            Vector3[] dir = new Vector3[] { transform.up, transform.right, (-1) * transform.right };
            // The control point sits a quarter of the way along, pushed sideways by an eighth of
            // the distance; for 16 units, that is 4 along and 2 sideways.
            Vector3 centralPos = transform.position + (distanceVec / 4.0f) + dir[plusOrMinus] * distance / 8.0f;

            // The InCubic ease starts slowly and speeds up near the end; OnHit runs when the path
            // completes.
            transform.DOPath(Foundation.Utils.BezierUtils.GetBeizerList(transform.position, centralPos, TargetPos), arrivalTime, PathType.CatmullRom).SetEase(Ease.InCubic).OnComplete(OnHit);
        }

    }

    public abstract class ProjectileRenderer : MonoBehaviour
    {
        public GameObject HitEffectPrefab { get; set; }

        public float TimeToExpire { get; set; }
        protected long OwnerId;

        protected Vector3 TargetPos;

        protected float Speed;

        void Start()
        {
            TargetPos = Vector3.zero;
            Speed = 0f;
        }

        public void Init(Vector3 targetPos, float speed,long id)
        {
            TargetPos = targetPos;
            Speed = speed;
            OwnerId = id;
        }

        public abstract void Fly();

        public virtual void OnHit()
        {
            var spawnPool = SpawnPoolReference.Current;
            // Despawning goes through the pool that BattleFieldView registered in
            // SpawnPoolReference.Current, delayed by TimeToExpire.
            spawnPool.Despawn(transform, TimeToExpire);
            if (HitEffectPrefab)
            {
                // The hit effect spawns slightly above the projectile's final position, with no
                // rotation.
                spawnPool.Spawn(HitEffectPrefab.transform, transform.position + Vector3.up * 0.1f, Quaternion.identity);
            }
        }
    }
}
