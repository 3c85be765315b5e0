using Com.Albetro.Cod.Protocol;

/// <summary>
/// A point of the world map; Z is the protocol coordinate's second axis.
/// </summary>
public struct TilePoint
{
    public int X;
    public int Z;

    public TilePoint(int x, int z)
    {
        X = x;
        Z = z;
    }

    public TilePoint(TileCoordinate coordinate) : this(coordinate.X, coordinate.Z)
    {
    }

    public TileCoordinate ToProto()
    {
        return new TileCoordinate { X = X, Z = Z };
    }
}
