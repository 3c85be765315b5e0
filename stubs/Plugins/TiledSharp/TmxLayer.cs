// Stand-in for TiledSharp's TmxLayer: a named tile layer, its properties and its tiles row by row.
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Assets._3rd.TiledSharp
{
    public class TmxLayer
    {
        internal TmxLayer(XElement layer)
        {
            Name = (string)layer.Attribute("name");
            Properties = new PropertyDict(layer.Element("properties"));
            int width = (int)layer.Attribute("width");
            Tiles = new List<TmxLayerTile>();
            // CSV only, gids unmasked; TiledSharp also decodes base64 data and masks off flip
            // bits.
            string[] gids = layer.Element("data").Value.Split(new[] { ',', '\n', '\r', ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < gids.Length; i++)
            {
                Tiles.Add(new TmxLayerTile(int.Parse(gids[i]), i % width, i / width));
            }
        }

        public string Name { get; private set; }

        public PropertyDict Properties { get; private set; }

        public List<TmxLayerTile> Tiles { get; private set; }
    }
}
