// Stand-in for TiledSharp's TmxTileset: a tileset's first global id and its properties.
using System.Xml.Linq;

namespace Assets._3rd.TiledSharp
{
    public class TmxTileset
    {
        internal TmxTileset(XElement tileset)
        {
            FirstGid = (int)tileset.Attribute("firstgid");
            Properties = new PropertyDict(tileset.Element("properties"));
        }

        public int FirstGid { get; private set; }

        public PropertyDict Properties { get; private set; }
    }
}
