/*
 * Converts between hexagonal tile coordinates and world positions on a flat map anchored at
 * OriginTransform, and derives neighbour and on-screen tile sets. GetCoordByPosition narrows a
 * point to two candidate tiles, then uses GetPositionByCoord to pick the nearer center, so both
 * rely on the same IsOdd row rule. The screen helpers cast rays through screen corners against
 * colliders and convert the hits to tiles. OriginTransform must be assigned before any position
 * conversion.
 */
using System;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using Com.Albetro.Cod.Protocol;
using UnityEngine;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.World
{
    public static class WorldMapHelper
    {
        public static Transform OriginTransform;
        /// <summary>
        /// 0.8660254 is the square root of 3 over 2, which is half a tile's width for a hexagon of
        /// radius HEIGHT. OFFSET shifts alternate rows by that amount.
        /// </summary>
        private const float WIDTH = 0.8660254f;
        private const float HEIGHT = 1f;
        private const float OFFSET = 0.8660254f;

        public static bool IsCrossBorder(TilePoint coord)
        {
            // Bounds are inclusive on both ends, so an X equal to WorldMapMaxWidth is inside and
            // one more is outside.
            if (coord.X> NoObjSingleton<WorldMapData>.Instance.WorldMapMaxWidth || coord.X<NoObjSingleton<WorldMapData>.Instance.WorldMapMinX)
            {
                return true;
            }
            if (coord.Z > NoObjSingleton<WorldMapData>.Instance.WorldMapMaxHeight || coord.Z < NoObjSingleton<WorldMapData>.Instance.WorldMapMinY)
            {
                return true;
            }

            return false;
        }

        public static TilePoint GetCoordByPosition(Vector3 worldPosition)
        {
            // 计算世界坐标相对于六边形柱0，0点坐标的偏移
            var tempVec = new Vector2();
            tempVec.x = worldPosition.x - OriginTransform.position.x;
            tempVec.y = -(worldPosition.z - OriginTransform.position.z);

            var rectangleWidth = HEIGHT * 1.5f;
            var rx = 0;
            // Rows are 1.5 units apart, so a y of 2.0 gives row 1, and the candidates are rows 1
            // and 0.
            var rz = Mathf.FloorToInt(tempVec.y/rectangleWidth);
            TilePoint rectangle1, rectangle2;
            // The row parity rule decides which candidate takes the OFFSET shift, mirroring the
            // half-tile shift in GetPositionByCoord.
            if (IsOdd(rz))
            {
                rx = Mathf.FloorToInt(tempVec.x / (WIDTH * 2));
                rectangle1.X = rx;
                rectangle1.Z = rz;
                rz--;
                rx = Mathf.FloorToInt((tempVec.x - OFFSET) / (WIDTH * 2));
                rectangle2.X = rx;
                rectangle2.Z = rz;
            }
            else
            {
                rx = Mathf.FloorToInt((tempVec.x - OFFSET) / (WIDTH * 2));
                rectangle1.X = rx;
                rectangle1.Z = rz;
                rz--;
                rx = Mathf.FloorToInt(tempVec.x / (WIDTH * 2));
                rectangle2.X = rx;
                rectangle2.Z = rz;
            }

            var hexOrigin1 = GetPositionByCoord(rectangle1);
            var hexOrigin2 = GetPositionByCoord(rectangle2);

            // The hit's y adds the same amount to both distances because both centers sit at y 0,
            // so it does not change the choice. Ties go to the second candidate.
            var distance1 = (worldPosition - hexOrigin1).sqrMagnitude;
            var distance2 = (worldPosition - hexOrigin2).sqrMagnitude;

            return distance1 < distance2 ? rectangle1 : rectangle2;
        }

        public static Vector3 GetPositionByCoord(TilePoint coord)
        {
            var pos = new Vector3();
            
            // Rows for which IsOdd is true sit one WIDTH lower in x than the others. For coord
            // (2,3), in a row where it is false, x is 3 * 2 * 0.866 = 5.196 and the row offset is
            // 3 * 1.5 + 1 = 5.5.
            if (IsOdd(coord.Z))
            {
                pos.x = (2 * coord.X + 1) * WIDTH;
            }
            else
            {
                pos.x = (coord.X + 1) * WIDTH * 2;
            }

            pos.z = (coord.Z * 1.5f + 1) * HEIGHT;
     
            pos.x += OriginTransform.position.x;
            // The row offset is subtracted from the origin's z, matching the negation in
            // GetCoordByPosition, and y is pinned to the ground plane.
            pos.z = OriginTransform.position.z - pos.z;
            pos.y = 0; 

            return pos;
        }

        public static List<TilePoint> GetNeighbours(TilePoint coord)
        {
            var list = new List<TilePoint>();

            // Lists two neighbours in the same row, then two in row Z - 1 and two in row Z + 1,
            // with X offsets set by the row parity rule. No bounds check is made.
            if (IsOdd(coord.Z))
            {
                list.Add(new TilePoint(coord.X + 1, coord.Z));
                list.Add(new TilePoint(coord.X - 1, coord.Z));
                list.Add(new TilePoint(coord.X - 1, coord.Z - 1));
                list.Add(new TilePoint(coord.X, coord.Z - 1));
                list.Add(new TilePoint(coord.X - 1, coord.Z + 1));
                list.Add(new TilePoint(coord.X, coord.Z + 1));
            }
            else
            {
                list.Add(new TilePoint(coord.X + 1, coord.Z));
                list.Add(new TilePoint(coord.X - 1, coord.Z));
                list.Add(new TilePoint(coord.X, coord.Z - 1));
                list.Add(new TilePoint(coord.X + 1, coord.Z - 1));
                list.Add(new TilePoint(coord.X, coord.Z + 1));
                list.Add(new TilePoint(coord.X + 1, coord.Z + 1));
            }

            return list;
        }

        public static List<TilePoint> GetScreenCoord(Camera cam,int delta = 0)
        {
            var width = Screen.width;
            var height = Screen.height;
            // Rays pass through screen points (0, height), (width, height) and (0, 0). minX and
            // minZ come from the first, maxX from the second and maxZ from the third.
            var bottomLeft = cam.ScreenPointToRay(new Vector2(0, height));
            RaycastHit bottomLeftHit;
            var bottomRight = cam.ScreenPointToRay(new Vector2(width, height));
            RaycastHit bottomRightHit;
            var topLeft = cam.ScreenPointToRay(new Vector2(0, 0));
            RaycastHit topLeftHit;

            var list = new List<TilePoint>();
            // If any ray hits no collider, the list stays empty. For X 3 to 5 and Z 10 to 12 it
            // holds 9 tiles, and it holds none if a minimum exceeds its maximum.
            if (Physics.Raycast(bottomLeft, out bottomLeftHit) && Physics.Raycast(bottomRight, out bottomRightHit)
                && Physics.Raycast(topLeft, out topLeftHit))
            {
                var bottomLeftPoint = GetCoordByPosition(bottomLeftHit.point);
                var bottomRightPoint = GetCoordByPosition(bottomRightHit.point);
                var topLeftPoint = GetCoordByPosition(topLeftHit.point);

                var minX = bottomLeftPoint.X;
                var maxX = bottomRightPoint.X;
                var minZ = bottomLeftPoint.Z;
                var maxZ = topLeftPoint.Z;

                for (var x = minX; x <= maxX; x++)
                {
                    for (var z = minZ; z <= maxZ; z++)
                    {
                        var t = new TilePoint(x, z);
                        list.Add(t);
                    }
                }
            }

            return list;
        }

        private static bool IsOdd(int v)
        {
            return v % 2 == 0;
        }

        public static bool IsSelf(TilePointData wp)
        {
            // Requires both that the host id equals the local player's id and that the tile is not
            // an empty point.
            return wp.HostUUID == PlayerModel.PlayerData.Id && wp.Type != WorldPointType.PointtypeNone;
        }

        public static TilePointData CreateDefaultWp(TilePoint coord)
        {
            var defaultWp = new TilePointData
            {
                Coord = coord,
                Type = WorldPointType.PointtypeNone
            };
            defaultWp.BasePointData = defaultWp;
            return defaultWp;
        }

        public static KeyValuePair<TilePoint, TilePoint> GetLeftBottomAndRightToPair(Camera cam,int deltaLeft,int deltaRight,int deltaTop,int deltaBottom)
        {
            var width = Screen.width;
            var height = Screen.height;
            var bottomLeft = cam.ScreenPointToRay(new Vector2(0, height));
            RaycastHit bottomLeftHit;
            var topRight = cam.ScreenPointToRay(new Vector2(width, 0));
            RaycastHit topRightHit;

            // The two rays pass through opposite screen corners, and each delta widens the box.
            // For example, corners (10,20) and (30,40) with deltas 2, 3, 4, 5 give (8,16) and
            // (33,45). If either ray misses, a fixed pair from (0,0) to (1,1) is returned.
            if (Physics.Raycast(bottomLeft, out bottomLeftHit) && Physics.Raycast(topRight, out topRightHit))
            {
                var bottomLeftPoint = GetCoordByPosition(bottomLeftHit.point);
                var topRightPoint = GetCoordByPosition(topRightHit.point);

                var left = bottomLeftPoint.X - deltaLeft;
                var right = topRightPoint.X + deltaRight;
                var bottom = bottomLeftPoint.Z - deltaTop;
                var top = topRightPoint.Z + deltaBottom;

                return new KeyValuePair<TilePoint, TilePoint>(new TilePoint(left,bottom),
                    new TilePoint(right,top));
            }

            return new KeyValuePair<TilePoint, TilePoint>(new TilePoint(0, 0), new TilePoint(1, 1));
        }
    }
}
