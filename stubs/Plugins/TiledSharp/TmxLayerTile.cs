// Stand-in for TiledSharp's TmxLayerTile: one cell of a tile layer, 0 where the cell is empty.
namespace Assets._3rd.TiledSharp
{
    public class TmxLayerTile
    {
        internal TmxLayerTile(int gid, int x, int y)
        {
            Gid = gid;
            X = x;
            Y = y;
        }

        public int Gid { get; private set; }

        public int X { get; private set; }

        public int Y { get; private set; }
    }
}
