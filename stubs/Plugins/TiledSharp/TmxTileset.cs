// Stand-in for TiledSharp's TmxTileset: a tileset's first global id, its properties and its tiles by local id.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Assets._3rd.TiledSharp
{
    public class TmxTileset
    {
        internal TmxTileset(XElement tileset)
        {
            FirstGid = (int)tileset.Attribute("firstgid");
            Properties = new PropertyDict(tileset.Element("properties"));
            Tiles = tileset.Elements("tile").Select(tile => new TmxTilesetTile(tile)).ToDictionary(tile => tile.Id);
        }

        public int FirstGid { get; private set; }

        public PropertyDict Properties { get; private set; }

        public Dictionary<int, TmxTilesetTile> Tiles { get; private set; }
    }
}
