/*
 * Projectile pool that registers the bullet, missile and tank-bullet prefabs under their
 * ProjectileType names. It relies on PoolBase for prewarming, Fetch and Return. The EffectType
 * keys that EffectPool uses are declared alongside it.
 */
using Assets.CustomAssets.Scripts.View.PvpBattle.Entities;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.View.PvpBattle.Pools
{
    public class ProjectilePool : PoolBase<ProjectileRenderer>
    {
        public GameObject BulletPrefab;
        public GameObject MissilePrefab;
        public GameObject TankBulletPrefab;

        public ProjectilePool()
        {
        }

        protected override void RegisterTypes()
        {
            _registeredPrefabs.Add(ProjectileType.Bullet.ToString(), BulletPrefab);
            _registeredPrefabs.Add(ProjectileType.Missile.ToString(), MissilePrefab);
            _registeredPrefabs.Add(ProjectileType.TankBullet.ToString(), TankBulletPrefab);
        }
    }

    public enum EffectType
    {
        FireLight,
        MissileHit,
    }
}
