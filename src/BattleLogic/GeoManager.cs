/*
 * Keeps, for each entity, a list of every other entity with its distance, sorted nearest first
 * each time UpdateGeo runs. The set of entities is fixed at Init, so the lists can still hold
 * entities that have since died.
 */
using System;
using System.Collections.Generic;

using BattleLogic.Entities;
using BattleLogic.MathUtil;
using BattleLogic.Model;
using FixedMath;

namespace BattleLogic
{
    public class GeoManager
    {
        readonly Dictionary<Entity, List<EntityAndDistance>> _entityNeighboursMap;

        public GeoManager()
        {
            _entityNeighboursMap = new Dictionary<Entity, List<EntityAndDistance>>();
        }

        /// <summary>
        /// Gives each of n entities n - 1 entries; an entity passed twice makes the map's Add
        /// throw.
        /// </summary>
        public void Init<T> (T[] allEntities) where T : Entity
        {
            foreach (var from in allEntities)
            {
                var entityAndDistances = new List<EntityAndDistance>();
                foreach (var entity in allEntities)
                {
                    if (from == entity) continue;

                    var entityAndDistance = new EntityAndDistance(from, entity);
                    entityAndDistances.Add(entityAndDistance);
                }
                _entityNeighboursMap.Add(from, entityAndDistances);
            }
        }

        /// <summary>
        /// 计算每个实体与其它实体的距离，并从小到大排序
        /// </summary>
        public void UpdateGeo()
        {
            foreach (var kvp in _entityNeighboursMap)
            {
                var from = kvp.Key;
                foreach (var item in kvp.Value)
                {
                    item.DistanceSqr = from.DistanceSqr(item.To);
                }
                // Sorting uses CompareTo below; List.Sort is not stable, so entries at equal
                // distance may swap order between frames.
                kvp.Value.Sort();
            }
        }

        public List<EntityAndDistance> GetNeighbours(Entity from)
        {
            // Returns the live list, which the next UpdateGeo reorders in place; an entity not
            // given to Init throws.
            return _entityNeighboursMap[from];
        }
    }

    public class EntityAndDistance : IComparable<EntityAndDistance>
    {
        public Fix32 DistanceSqr;

        public EntityAndDistance(Entity from, Entity to)
        {
            From = from;
            To = to;

            DistanceSqr = from.DistanceSqr(to);
        }

        public Entity From { get; private set; }
        public Entity To { get; private set; }

        public int CompareTo(EntityAndDistance other)
        {
            // Differences smaller than float.Epsilon, after conversion to float, compare as equal.
            if (Mathf.Abs((float) (this.DistanceSqr - other.DistanceSqr)) < float.Epsilon)
            {
                return 0;
            }

            return this.DistanceSqr > other.DistanceSqr ? 1 : -1;
        }
    }
}
