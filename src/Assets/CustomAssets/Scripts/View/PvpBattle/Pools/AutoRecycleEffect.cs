/*
 * Sends a pooled particle effect back to the shared SpawnPool. This happens either when the
 * component is disabled while its object is still active, or once its ParticleSystem stops
 * playing. The pool and the ParticleSystem are cached in Start.
 */
using Assets.CustomAssets.Scripts.Model;
using PathologicalGames;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.View.PvpBattle.Pools
{
    public class AutoRecycleEffect : MonoBehaviour
    {
        private SpawnPool _pool;
        ParticleSystem _com;

        public AutoRecycleEffect()
        {
        }

        void Start()
        {
            _pool = SpawnPoolReference.Current;
            _com = GetComponent<ParticleSystem>();
        }

        private void OnDisable()
        {
            // An activeSelf of true here means the object itself was not deactivated. IsSpawned
            // prevents a second Despawn of something already returned.
            if (_com && gameObject.activeSelf && _pool.IsSpawned(transform))
            {
                _pool.Despawn(transform);
                
            }
        }

        private void LateUpdate()
        {
            if (_com && !_com.isPlaying && _pool.IsSpawned(transform))
            {
                _pool.Despawn(transform);
            }
        }
    }
}
