/*
 * Pool of particle effects keyed by EffectType names. It prewarms InitSize stopped ParticleSystems
 * for each prefab, handling one prefab per frame, and then sets Initialized.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.View.PvpBattle.Pools
{
    public class EffectPool : PoolBase<ParticleSystem>
    {
        public GameObject FireLightPrefab;
        public GameObject MissileHitPrefab;

        public EffectPool()
        {
        }

        protected override void RegisterTypes()
        {
            // Keys are enum names, so callers must pass EffectType.X.ToString() to Fetch and
            // Return.
            _registeredPrefabs.Add(EffectType.FireLight.ToString(), FireLightPrefab);

            _registeredPrefabs.Add(EffectType.MissileHit.ToString(), MissileHitPrefab);
        }

        protected override IEnumerator StartInit()
        {
            foreach (var pair in _registeredPrefabs)
            {
                var list = new List<ParticleSystem>();

                for (var i = InitSize - 1; i >= 0; i--)
                {
                    var go = Instantiate(pair.Value);
                    _InitObj(go);
                    var instance = go.GetComponent<ParticleSystem>();
                    // Unlike the base prewarm, instances are stopped but left active, so they sit
                    // idle at the parking position until fetched.
                    instance.Stop(true);
                    list.Add(instance);
                }

                _pool.Add(pair.Key, list);

                yield return null;
            }

            Initialized = true;
        }

        /// <summary>
        /// Adds nothing to the base lookup, so an unknown key still yields null.
        /// </summary>
        public override ParticleSystem Fetch(string key)
        {
            var particle = base.Fetch(key);

            return particle;
        }
    }
}
