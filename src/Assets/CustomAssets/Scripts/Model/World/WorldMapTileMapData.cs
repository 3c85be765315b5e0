/*
 * Parses a Tiled TMX map from a serialized TextAsset in Start and indexes its layers by name. It
 * then maps a world coordinate to the "prefabName" property of the tile at that cell in a chosen
 * layer. Coordinates wrap around the map's width and height, as in WorldMapOrgData. GetPrefabName
 * relies on _tmxMap and _tmxLayers, so it can only be used after Start has run. It returns an
 * empty string for an unknown layer, for an empty cell, and for a gid that no tileset holds.
 */
using System.Collections.Generic;
using System.IO;
using Assets._3rd.TiledSharp;
using Assets.CustomAssets.Scripts.Foundation.Common;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Model.World
{
    public class WorldMapTileMapData : Singleton<WorldMapTileMapData>
    {
        public enum LayerName
        {
            BarrierLayer,
            DecorationLayer,
            GroundLayer
        }

        [SerializeField] protected TextAsset TiledMapData;

        private TmxMap _tmxMap;
        /// <summary>
        /// Keyed by each layer's Name. Dictionary.Add throws if the TMX file contains two layers
        /// with the same name.
        /// </summary>
        private readonly Dictionary<string, TmxLayer> _tmxLayers = new Dictionary<string, TmxLayer>();

        protected void Start()
        {
            _tmxMap = new TmxMap(new MemoryStream(TiledMapData.bytes));

            foreach (var layer in _tmxMap.Layers)
            {
                _tmxLayers.Add(layer.Name, layer);
            }
        }

        public string GetPrefabName(int x, int y, string layerName)
        {
            var prefabName = string.Empty;

            // Negative coordinates wrap the same way as in WorldMapOrgData. On a map 30 wide, x =
            // -2 becomes -2, then 28.
            var realX = x % _tmxMap.Width;
            var realY = y % _tmxMap.Height;

            if (realX < 0)
            {
                realX = _tmxMap.Width + realX;
            }

            if (realY < 0)
            {
                realY = _tmxMap.Height + realY;
            }

            // Tiles are stored row-major. On a map 30 wide, cell (4, 2) is index 2 * 30 + 4 = 64.
            var index = realY * _tmxMap.Width + realX;

            if (_tmxLayers.ContainsKey(layerName))
            {
                var tileData = _tmxLayers[layerName].Tiles[index];

                // In Tiled, a gid of 0 marks an empty cell, so the result stays empty.
                if (tileData.Gid != 0)
                {
                    TmxTilesetTile tilesetTile = null;
                    
                    foreach (var tileSet in _tmxMap.Tilesets)
                    {
                        // Converts the global gid into a tileset-local id by subtracting that
                        // tileset's FirstGid. With FirstGid 1, gid 5 is local id 4. The first
                        // tileset whose Tiles contains that local id is used.
                        if (tileSet.Tiles.ContainsKey(tileData.Gid - tileSet.FirstGid))
                        {
                            tilesetTile = tileSet.Tiles[tileData.Gid - tileSet.FirstGid];
                            break;
                        }
                    }

                    if (tilesetTile == null)
                    {
                        Debug.Log("tileGid not find : " + tileData.Gid);
                        return prefabName;
                    }
                    
                    // The matched tile must define a "prefabName" custom property in the tileset.
                    prefabName = tilesetTile.Properties["prefabName"];
                }
            }

            return prefabName;
        }
    }
}
