/*
 * Drives a unit's weapon fire. The owner calls Init with its cooldown and shots per volley, then
 * Activate(true) starts a coroutine that fires whenever the cooldown has run out and the owner
 * reports that it is aimed. Each shot plays the launch sound, triggers the fire animation, and
 * spawns the projectile at LaunchPt from the shared SpawnPool. The projectile is then given the
 * owner's target, speed and id, and told to Fly. Update counts the cooldown down only while
 * active, and OnEnable resets both the timer and the active flag.
 */
using Assets.CustomAssets.Scripts.Foundation.Sound;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.View.PvpBattle.Entities;
using PathologicalGames;
using System.Collections;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.View.PvpBattle
{
    public class ProjectileLauncher : MonoBehaviour
    {
        public GameObject FireEffectPrefab;
        public GameObject HitEffectPrefab;
        public Transform LaunchPt;
        public GameObject ProjectilePrefab;

        [HideInInspector] private bool _activated;
        float _cd;
        SpawnPool _effectPool;
        private Animator _animator;
        private int _nPerFire;
        ILauncherOwner _owner;
        float _timer;

        public ProjectileLauncher()
        {
        }

        /// <summary>
        /// Must run before Activate, because the firing loop uses _owner and _cd.
        /// </summary>
        public void Init(ILauncherOwner owner, float cd, int nPerFire = 1)
        {
            _owner = owner;
            _cd = cd;
            _nPerFire = nPerFire;
            _animator = GetComponent<Animator>();
        }

        private void Start()
        {
            _effectPool = SpawnPoolReference.Current;
        }

        private void OnEnable()
        {
            _timer = 0;
            _activated = false;
        }

        private void OnDisable()
        {
        }

        public void Activate(bool active)
        {
            if (active)
            {
                _activated = true;
                // Every call with true starts a new coroutine, and all running loops share the one
                // timer.
                _Launch();

            }
            else
            {
                _activated = false;
            }
        }

        private void Update()
        {
            if (!_activated) return;
            if (_timer > 0)
            {
                _timer -= Time.deltaTime;
            }
        }

        void _Launch()
        {
            StartCoroutine(_DoEachLaunch(0.25f));
        }

        IEnumerator _DoEachLaunch(float delay)
        {
            while (_activated)
            {
                if (_timer <= 0 && _owner.IsAimed())
                {
                    // The cooldown restarts before the volley. With a cd of 1 and 3 shots 0.25 s
                    // apart, the next volley starts about 1 s after the first shot.
                    _timer = _cd;

                    for (var i = 0; i < _nPerFire; i++)
                    {
                        //Sound
                        SoundManager.Play3DAudioEffect(LaunchPt.GetComponent<AudioSource>());
                        if (_animator != null)
                        {
                            _animator.SetTrigger("OnWeaponFire");
                        }

                        //CheckSpawnPoolReference
                        if (_effectPool == null)
                        {
                            _effectPool = SpawnPoolReference.Current;
                        }

                        //Bullet
                        var bullet = _effectPool.Spawn(ProjectilePrefab.transform,
                            LaunchPt.position, Quaternion.identity);
                        var p = bullet.GetComponent<ProjectileRenderer>();
                        p.Init(_owner.GetTarget(), _owner.ProjectileSpeed, _owner.Id());
                        p.HitEffectPrefab = HitEffectPrefab;
                        p.Fly();

                        yield return new WaitForSeconds(delay);
                    }

                }
                yield return null;
            }
        }
    }
}
