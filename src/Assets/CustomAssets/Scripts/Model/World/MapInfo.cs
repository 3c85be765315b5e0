/*
 * Describes a map's tile layout and size; the sizes can only be set by a constructor, and the
 * one-argument form leaves both at zero.
 */
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Model.World
{
    public class MapInfo
    {
        public enum Type
        {
            Orth,
            Iso,
            Hex
        }

        public Type MapType;

        public MapInfo(Type mapType)
        {
            MapType = mapType;
        }

        public MapInfo(int mapSizeX, int mapSizeY, Type mapType)
        {
            MapSizeX = mapSizeX;
            MapSizeY = mapSizeY;
            MapType = mapType;
        }

        public int MapSizeX { get; private set; }

        public int MapSizeY { get; private set; }
    }
}
