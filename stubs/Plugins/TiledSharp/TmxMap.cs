// Stand-in for TiledSharp's TmxMap: a Tiled map read from TMX XML (tile layers in CSV encoding).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Assets._3rd.TiledSharp
{
    public class TmxMap
    {
        public TmxMap(Stream stream) : this(XDocument.Load(stream))
        {
        }

        public TmxMap(string filename) : this(XDocument.Load(filename))
        {
        }

        private TmxMap(XDocument document)
        {
            XElement map = document.Element("map");
            Width = (int)map.Attribute("width");
            Height = (int)map.Attribute("height");
            // External tilesets, named by a source attribute, are not loaded; TiledSharp loads
            // them.
            Tilesets = map.Elements("tileset").Select(e => new TmxTileset(e)).ToList();
            Layers = map.Elements("layer").Select(e => new TmxLayer(e)).ToList();
        }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public List<TmxTileset> Tilesets { get; private set; }

        public List<TmxLayer> Layers { get; private set; }
    }
}
