/*
 * Loads a Tiled TMX map and indexes its layers for city placement. InitTmxData, run by both
 * constructors, sorts layers by name: Ground supplies per-cell tile types, and each LockArea, Wall
 * and Tree layer has its non-empty tiles grouped under its integer Id property. Lock layers also
 * fill a shared 50 by 50 array with their Gids and get bounding-box entries added to their
 * properties, and UpdateLockTileData clears an area's cells from that array once it is unlocked.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets._3rd.TiledSharp;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.City
{
    public class CityTileMap
    {
        private TmxMap _tmxMap;
        private TmxLayer _tileTypeLayer;

        //LockArea
        public Dictionary<int, List<TmxLayerTile>> _lockArea = new Dictionary<int, List<TmxLayerTile>>();

        /// <summary>
        /// //装饰层
        /// </summary>
        private Dictionary<int, List<TmxLayerTile>> _wallData = new Dictionary<int, List<TmxLayerTile>>();

        /// <summary>
        /// //装饰层
        /// </summary>
        private Dictionary<int, List<TmxLayerTile>> _treeData = new Dictionary<int, List<TmxLayerTile>>();

        private Dictionary<int, PropertyDict> _lockAreaProperties = new Dictionary<int, PropertyDict>();

        private Dictionary<int, TmxLayer> _lockAreaLayer = new Dictionary<int, TmxLayer>();


        /// <summary>
        /// Indexed [x, y]; a nonzero value means the cell lies in a lock layer and holds that
        /// layer's Gid. Writing a tile beyond 50 in either axis throws.
        /// </summary>
        private int[,] _allLockTileData = new int[50, 50];

        public CityTileMap(Stream stream)
        {
            _tmxMap = new TmxMap(stream);
            InitTmxData();
        }

        public CityTileMap(string fullPath)
        {
            _tmxMap = new TmxMap(fullPath);
            InitTmxData();
        }

        public int Width
        {
            get { return _tmxMap.Width; }
        }

        public int Height
        {
            get { return _tmxMap.Height; }
        }

        public Dictionary<int, TmxLayer> LockAreaLayer
        {
            get { return _lockAreaLayer; }
        }

        public int[,] AllLockTileData
        {
            get
            {
                return _allLockTileData;
            }
        }

        private void InitTmxData()
        {
            foreach (TmxLayer layer in _tmxMap.Layers)
            {
                if (layer.Name == "Ground")
                {
                    _tileTypeLayer = layer;
                }
                else if (layer.Name.StartsWith("LockArea"))
                {
                    // Each LockArea layer must carry an integer Id property; a missing key or
                    // non-integer value throws, and a repeated Id makes the Dictionary.Add calls
                    // below throw.
                    int lockId = int.Parse(layer.Properties["Id"]);
                    List<TmxLayerTile> areaData = new List<TmxLayerTile>();
                    foreach (TmxLayerTile tmxLayerTile in layer.Tiles)
                    {
                        if (tmxLayerTile.Gid != 0)
                        {
                            areaData.Add(tmxLayerTile);
                            // Where lock layers overlap, the later layer's Gid overwrites the
                            // earlier one.
                            _allLockTileData[tmxLayerTile.X, tmxLayerTile.Y] = tmxLayerTile.Gid;
                        }
                    }

                    // Writes Left, Bottom, Width and Height into this layer's own property
                    // dictionary, so they are read back through LockAreaProperties alongside keys
                    // such as Require.
                    SetLockAreaZeroPointAndWH(areaData, layer.Properties);
                    _lockArea.Add(lockId, areaData);
                    _lockAreaProperties.Add(lockId, layer.Properties);
                    _lockAreaLayer.Add(lockId, layer);

                }
                else if (layer.Name.StartsWith("Wall"))
                {
                    int wallId = int.Parse(layer.Properties["Id"]);
                    List<TmxLayerTile> areaData = new List<TmxLayerTile>();
                    foreach (TmxLayerTile tmxLayerTile in layer.Tiles)
                    {
                        if (tmxLayerTile.Gid != 0)
                        {
                            areaData.Add(tmxLayerTile);
                        }
                    }

                    _wallData.Add(wallId, areaData);
                }
                else if (layer.Name.StartsWith("Tree"))
                {
                    int treeId = int.Parse(layer.Properties["Id"]);
                    List<TmxLayerTile> areaData = new List<TmxLayerTile>();
                    foreach (TmxLayerTile tmxLayerTile in layer.Tiles)
                    {
                        if (tmxLayerTile.Gid != 0)
                        {
                            areaData.Add(tmxLayerTile);
                        }
                    }

                    _treeData.Add(treeId, areaData);
                }
            }
        }

        public TmxLayerTile GetTileType(int x, int y)
        {
            // Ground tiles are stored row by row, so cell (x, y) is at x + y * Width; e.g. (3, 2)
            // on a 50-wide map is index 103. No bounds check is made here.
            var _pos = GetTileTmxCoordFromGameCoord(x, y).Key + GetTileTmxCoordFromGameCoord(x, y).Value * _tmxMap.Width;
            return _tileTypeLayer.Tiles[_pos];
        }

        public string GetTileProperty(int gid, string key)
        {
            // Matches a tileset only when its FirstGid equals gid exactly, so a gid from inside a
            // tileset's range finds nothing and yields an empty string.
            foreach (var tmxTileset in _tmxMap.Tilesets.Where(tmxTileset => tmxTileset.FirstGid == gid))
            {
                return tmxTileset.Properties.ContainsKey(key) ? tmxTileset.Properties[key] : string.Empty;
            }

            return string.Empty;
        }

        public TmxTileset GetTmxTileSet(int gid)
        {
            foreach (var tmxTileset in _tmxMap.Tilesets.Where(tmxTileset => tmxTileset.FirstGid == gid))
            {
                return tmxTileset;
            }

            return null;
        }

        /// <summary>
        /// Both conversions return the coordinates unchanged, so TMX tile X and Y are the same x
        /// and y that CityMap uses.
        /// </summary>
        public KeyValuePair<int, int> GetTileTmxCoordFromGameCoord(int x, int y)
        {
            return new KeyValuePair<int, int>(x,y);
        }

        public KeyValuePair<int, int> GetGameCoordFromTileTmxCoord(int x, int y)
        {
            return new KeyValuePair<int, int>(x, y);
        }

        public Dictionary<int, PropertyDict> LockAreaProperties
        {
            get { return _lockAreaProperties; }
        }

        /// <summary>
        /// Zeros every non-empty cell of the matching layer in the shared lock array, including
        /// cells another lock layer also covers; an unknown area id changes nothing.
        /// </summary>
        public void UpdateLockTileData(int unlockArea)
        {
            foreach (KeyValuePair<int, TmxLayer> pair in LockAreaLayer)
            {
                if (pair.Key == unlockArea)
                {
                    foreach (TmxLayerTile tile in pair.Value.Tiles)
                    {
                        if (tile.Gid != 0)
                        {
                            _allLockTileData[tile.X, tile.Y] = 0;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Computes the bounding box of the area's tiles; e.g. X 3..6 and Y 10..12 give Left 3,
        /// Bottom 12 (the largest Y), Width 4 and Height 3. Adding a key throws if the layer
        /// already defines it. With no tiles the extremes keep their start values and, in the
        /// default unchecked context, Width and Height wrap to 2.
        /// </summary>
        private void SetLockAreaZeroPointAndWH(List<TmxLayerTile> cloud, PropertyDict property)
        {
            int xMin = int.MaxValue;
            int xMax = int.MinValue;
            int yMin = int.MaxValue;
            int yMax = int.MinValue;

            foreach (var point in cloud)
            {
                if (point.X < xMin) xMin = point.X;
                if (point.Y < yMin) yMin = point.Y;
                if (point.X > xMax) xMax = point.X;
                if (point.Y > yMax) yMax = point.Y;
            }

            int width = xMax - xMin + 1;
            int height = yMax - yMin + 1;

            property.Add("Left", xMin.ToString());
            property.Add("Bottom", yMax.ToString());
            property.Add("Width", width.ToString());
            property.Add("Height", height.ToString());
        }
    }
}
