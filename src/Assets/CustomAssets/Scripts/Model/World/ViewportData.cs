/*
 * Caches the tile data currently known for the world map, keyed by tile coordinate, and answers
 * lookups and nearest-target searches over it. Callers add, replace or remove entries through the
 * wrapper methods or through the exposed live dictionary. GetPointByWorldTypeByLevel scans every
 * cached tile for a monster or resource of a given level. It caches each candidate's squared
 * distance to the player in SearchPriority and returns the closest. The winner's priority is then
 * raised by 1000, so repeated searches move on to other candidates.
 */
using System;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using Com.Albetro.Cod.Protocol;
using UnityEngine;
using UnityEngine.Networking;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.World
{
    public class ViewportData : NoObjSingleton<ViewportData>
    {
        private readonly Dictionary<TilePoint, TilePointData> _points = new Dictionary<TilePoint, TilePointData>();

        /// <summary>
        /// Exposes the live dictionary, so changes made through it bypass the methods below.
        /// </summary>
        public Dictionary<TilePoint, TilePointData> Points
        {
            get { return _points; }
        }

        /// <summary>
        /// Returns null for an unknown coordinate instead of throwing.
        /// </summary>
        public TilePointData GetPoint(TilePoint coord)
        {
            var isHave = _points.TryGetValue(coord, out var wp);
            return isHave ? wp : null;
        }

        public bool Has(TilePoint coord)
        {
            return _points.ContainsKey(coord);
        }

        public void Add(TilePoint coord, TilePointData wp)
        {
            // Dictionary.Add throws if the coordinate is already present; use ResetPointData to
            // overwrite.
            _points.Add(coord, wp);
        }

        public void ResetPointData(TilePoint coord, TilePointData wp)
        {
            // Inserts or overwrites without checking for an existing entry.
            _points[coord] = wp;
        }

        /// <summary>
        /// Unlike GetPoint, a missing coordinate yields a new empty TilePointData rather than null.
        /// </summary>
        public TilePointData RemovePointData(TilePoint coord)
        {
            if (_points.ContainsKey(coord))
            {
                var wp = _points[coord];
                _points.Remove(coord);
                return wp;
            }
            return new TilePointData();
        }

        public TilePoint GetPointByWorldTypeByLevel(WorldPointType type, int level)
        {
            // Stays (-1, -1) when nothing matches, including for types with no case in the switch
            // below.
            var res = new TilePoint(-1, -1);

            // A lower priority means closer; starting at int.MaxValue lets any match below that
            // value win first.
            var tempPriority = int.MaxValue;
            // Only the four resource types map to a ResourceType. For monsters it stays None and
            // is not read.
            var resType = ResourceType.None;
            if (type == WorldPointType.PointtypeResourceOil)
            {
                resType = ResourceType.Oil;
            }
            else if (type == WorldPointType.PointtypeResourceSteel)
            {
                resType = ResourceType.Steel;
            }
            else if (type == WorldPointType.PointtypeResourceCan)
            {
                resType = ResourceType.Can;
            }
            else if (type == WorldPointType.PointtypeResourceTombarthite)
            {
                resType = ResourceType.Tombarthite;
            }

            foreach (var pair in _points)
            {
                switch (type)
                {
                    case WorldPointType.PointtypeMonster:
                        if (pair.Value.MonsterData != null)
                        {
                            var point = GdsManager.Instance.GetGds<GdsEnemyField>().GetItemById(pair.Value.MonsterData.CfgId);
                            if (point != null)
                            {
                                if(point.Level == level)
                                {
                                    // Zero marks an uncomputed priority, which is then filled with
                                    // the squared distance to the player. For example, a player at
                                    // (10,10) and a tile at (13,14) give 9 + 16 = 25. A tile on
                                    // the player's own coordinate computes to zero again, so it is
                                    // recomputed on each search.
                                    if (pair.Value.SearchPriority == 0)
                                    {
                                        pair.Value.SearchPriority = (int) Math.Pow(pair.Key.X - PlayerModel.PlayerData.Coord.X, 2)
                                            + (int) Math.Pow(pair.Key.Z - PlayerModel.PlayerData.Coord.Z, 2);
                                    }
                                    if (tempPriority > pair.Value.SearchPriority)
                                    {
                                        tempPriority = pair.Value.SearchPriority;
                                        res = pair.Key;
                                    }
                                    else if (tempPriority == pair.Value.SearchPriority)
                                    {
                                        // On equal priority, the tile with the larger Z wins.
                                        if (pair.Key.Z > res.Z)
                                        {
                                            tempPriority = pair.Value.SearchPriority;
                                            res = pair.Key;
                                        }
                                    }
                                }                             
                            }       
                        }
                        break;
                    case WorldPointType.PointtypeResourceOil:
                    case WorldPointType.PointtypeResourceSteel:
                    case WorldPointType.PointtypeResourceCan:
                    case WorldPointType.PointtypeResourceTombarthite:
                        if (pair.Value.ResData != null)
                        {
                            var point = GdsManager.Instance.GetGds<GdsResourceField>().GetItemById(pair.Value.ResData.CfgId);
                            if(point != null)
                            {
                                // Resource tiles must match both the level and the resource type
                                // derived from the point type above.
                                if (point.Level == level && point.ResourceType == (int)resType)
                                {
                                    if (pair.Value.SearchPriority == 0)
                                    {
                                        pair.Value.SearchPriority = (int) Math.Pow(pair.Key.X - PlayerModel.PlayerData.Coord.X, 2)
                                            + (int) Math.Pow(pair.Key.Z - PlayerModel.PlayerData.Coord.Z, 2);
                                    }
                                    if (tempPriority > pair.Value.SearchPriority)
                                    {
                                        tempPriority = pair.Value.SearchPriority;
                                        res = pair.Key;                                   
                                    }
                                    else if (tempPriority == pair.Value.SearchPriority)
                                    {
                                        if (pair.Key.Z > res.Z)
                                        {
                                            tempPriority = pair.Value.SearchPriority;
                                            res = pair.Key;
                                        }
                                    }
                                }
                            }
                        }
                        break;
                }
            }

            // Adding 1000 pushes the returned tile behind the others. A tile at 25 becomes 1025,
            // so the next search prefers a candidate at 26 over it.
            if (_points.ContainsKey(res))
            {
                _points[res].SearchPriority += 1000;
            }

            return res;
        }
    }
}
