/*
 * Loads a 50 by 50 grid of tile-type bytes from a serialized TextAsset when the component is
 * enabled, then answers tile-type queries for any integer coordinate. Coordinates wrap in both
 * directions, so the grid repeats in every direction. GetTileType does the wrapping and the cast,
 * and the four Is methods each compare its result with one WorldMapOrgTileType value.
 */
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Model.World
{
    public class WorldMapOrgData : Singleton<WorldMapOrgData>
    {
        public static int Width = 50;
        public static int Height = 50;

        [SerializeField] protected TextAsset OrgData;

        /// <summary>
        /// Indexed [x, y]. It is sized from Width and Height when the instance is constructed, so
        /// those values must already be set by then.
        /// </summary>
        private readonly byte[,] _data = new byte[Width, Height];

        protected void OnEnable()
        {
            var data = OrgData.bytes;

            for (var i = 0; i < data.Length; i++)
            {
                // Bytes are stored row by row. With Width 50, byte 123 lands at x 23, y 2.
                var pos = IndexToPos(i);
                _data[pos.Key, pos.Value] = data[i];
            }

            // The asset reference is dropped once its bytes have been copied into _data.
            OrgData = null;
        }

        private KeyValuePair<int, int> IndexToPos(int index)
        {
            return new KeyValuePair<int, int>(index % Width, index / Width);
        }

        public bool IsPlain(int x, int y)
        {
            var type = GetTileType(x, y);

            return type == WorldMapOrgTileType.Plan;
        }

        public bool IsObstacle(int x, int y)
        {
            var type = GetTileType(x, y);

            return type == WorldMapOrgTileType.Barrier;
        }

        public bool IsKingdom(int x, int y)
        {
            var type = GetTileType(x, y);

            return type == WorldMapOrgTileType.Kingdom;
        }

        public bool IsImperialCity(int x, int y)
        {
            var type = GetTileType(x, y);

            return type == WorldMapOrgTileType.ImperialCity;
        }

        public WorldMapOrgTileType GetTileType(int x, int y)
        {
            // In C#, % keeps the sign of the left operand. For x = -1 this gives -1, and adding
            // Width gives 49. For x = 120 it gives 20 directly.
            var realX = x % Width;
            var readY = y % Height;

            if (realX < 0)
            {
                realX += Width;
            }

            if (readY < 0)
            {
                readY += Height;
            }

            // The stored byte is cast straight to the enum, with no range check.
            return (WorldMapOrgTileType) _data[realX, readY];
        }
    }
}
