// Stand-in for TiledSharp's TmxTilesetTile: a tile of a tileset, its local id and its properties.
using System.Xml.Linq;

namespace Assets._3rd.TiledSharp
{
    public class TmxTilesetTile
    {
        internal TmxTilesetTile(XElement tile)
        {
            Id = (int)tile.Attribute("id");
            Properties = new PropertyDict(tile.Element("properties"));
        }

        public int Id { get; private set; }

        public PropertyDict Properties { get; private set; }
    }
}
