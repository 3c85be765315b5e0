/*
 * Runs the per-frame battle over armies built from the red and blue configs. Update advances time
 * and takes every living army through a fixed sequence of phases, finishing each phase for all
 * armies before the next starts, and then moves projectiles. LateUpdate refreshes distances, deals
 * the damage queued during the frame, drops landed projectiles and moves dead armies out of the
 * living set.
 */
using System.Collections.Generic;
using System.Linq;
using BattleLogic.Abilities;
using BattleLogic.Config;
using BattleLogic.Entities;
using BattleLogic.Model;
using Com.Albetro.Cod.Protocol;
using FixedMath;
using Google.Protobuf.Collections;

namespace BattleLogic
{
    public class BattleManager
    {
        /// <summary>
        /// Keyed by ArmyId; after LateUpdate, each army sits in exactly one of the alive and dead
        /// maps.
        /// </summary>
        private readonly Dictionary<long, ArmyEntity> _aliveTroops = new Dictionary<long, ArmyEntity>();

        private readonly Dictionary<long, ArmyEntity> _deadTroops = new Dictionary<long, ArmyEntity>();
        private readonly GeoManager _geoManager = new GeoManager();
        private readonly List<Projectile> _projectiles = new List<Projectile>();
        /// <summary>
        /// Holds per-target damage summed during a frame; entries stay in the map after being
        /// applied, with their damage reset to zero.
        /// </summary>
        private readonly Dictionary<ArmyEntity, RoundData> _wildRoundDataMap = new Dictionary<ArmyEntity, RoundData>();
        public Dictionary<long, ArmyEntity> AliveTroops => _aliveTroops;
        public Dictionary<long, ArmyEntity> DeadTroops => _deadTroops;
        public Fix32 Timestamp;

        public PlayerConfig RedPlayer;
        public PlayerConfig BluePlayer;

        public RepeatedField<PvpArmyConfig> InputReds;
        public RepeatedField<PvpArmyConfig> InputBlues;

        public bool Init(BattleContext context)
        {
            // Resets the shared frame counter, so frames are numbered from this battle's start.
            BattleHelper.FrameCount = 0;
            foreach (var item in InputReds)
            {
                var entity = new ArmyEntity(BattleSide.Red, item) {Context = context};
                entity.Init();
                _aliveTroops.Add(entity.ArmyId, entity);
            }

            foreach (var item in InputBlues)
            {
                var entity = new ArmyEntity(BattleSide.Blue, item) {Context = context};
                entity.Init();
                _aliveTroops.Add(entity.ArmyId, entity);
            }

            Timestamp = Fix32.Zero;

            // Neighbour tables are built once from the starting armies; later deaths do not remove
            // anyone from them.
            _geoManager.Init(_aliveTroops.Values.ToArray());

            return true;
        }


        public void Update()
        {
            Timestamp += Timer.LogicDelta;
            BattleHelper.FrameCount++;

            foreach (var kvp in _aliveTroops) kvp.Value.BeforeUpdate();
            foreach (var kvp in _aliveTroops) kvp.Value.BeforeSkillTrigger();
            foreach (var kvp in _aliveTroops) kvp.Value.SkillTrigger(TriggerFramePosition.FrameStart);
            foreach (var kvp in _aliveTroops) kvp.Value.BuffTrigger();
            foreach (var kvp in _aliveTroops) kvp.Value.Update();
            foreach (var item in _projectiles) item.Update();
            foreach (var kvp in _aliveTroops) kvp.Value.SkillTrigger(TriggerFramePosition.FrameEnd);
        }

        public void LateUpdate()
        {
            _geoManager.UpdateGeo();

            _ApplyRound();

            _projectiles.RemoveAll(p => p.IsHit);
        }

        private void _ApplyRound()
        {
            foreach (var kvp in _wildRoundDataMap)
            {
                // Skips targets that are already dead so they take no further damage; their entry
                // is left untouched.
                if (kvp.Key.IsDead) continue;

                kvp.Key.TakeDamage(kvp.Value.Damage);
                kvp.Value.Damage = Fix32.Zero;
            }

            // Iterates over a copy of the keys because removing from a dictionary while
            // enumerating it throws.
            foreach (var key in new List<long>(_aliveTroops.Keys))
                if (_aliveTroops[key].IsDead)
                {
                    var item = _aliveTroops[key];
                    _deadTroops.Add(key, item);
                    _aliveTroops.Remove(key);
                    // Release is announced only after the army has left the living set.
                    BattleHelper.Notify(item.OnRelease);
                }
        }

        public List<EntityAndDistance> GetNeighboursBy(Entity owner)
        {
            return _geoManager.GetNeighbours(owner);
        }

        /// <summary>
        /// The first call for a target stores the passed object itself, and later calls add into
        /// it; for example, 30 then 20 queues 50.
        /// </summary>
        public void SetWildRoundData(ArmyEntity target, RoundData data)
        {
            if (_wildRoundDataMap.ContainsKey(target))
                _wildRoundDataMap[target].Damage += data.Damage;
            else
                _wildRoundDataMap[target] = data;
        }

        /// <summary>
        /// Compares current Hp with the queued damage truncated to an integer, so 49.9 queued
        /// counts as lethal against Hp 49 but not against Hp 50.
        /// </summary>
        public bool WillDeadThisFrame(ArmyEntity target)
        {
            return _wildRoundDataMap.ContainsKey(target)
                   && target.RtData.Hp <= (int) _wildRoundDataMap[target].Damage;
        }

        public int TestKillNumber(ArmyEntity target, Fix32 damage)
        {
            // A target with nothing queued yet is tested from zero queued damage.
            if (_wildRoundDataMap.ContainsKey(target))
                return target.TestKill(_wildRoundDataMap[target].Damage, damage);
            return target.TestKill(Fix32.Zero, damage);
        }

        public void AddProjectile(Projectile p)
        {
            _projectiles.Add(p);
        }

        /// <summary>
        /// Sets every army still alive to Idle; dead armies are left as they are.
        /// </summary>
        public void OnStop()
        {
            foreach (var kvp in AliveTroops)
            {
                kvp.Value.ChangeState(ArmyState.Idle);
            }
        }
    }
}
