using Com.Albetro.Cod.Protocol;

namespace Assets.CustomAssets.Scripts.Model.ClientSync
{
    /// <summary>
    /// What stands on one point of the world map: a point the server sent, or one of the function
    /// points around a city, whose BasePointData is that city's point.
    /// </summary>
    public class TilePointData
    {
        public TilePoint Coord;
        public WorldPointType Type;
        public long UUID;
        public long HostUUID;
        public PlayerMsg PlayerInfo;
        public MonsterMsg MonsterData;
        public ResourceFieldMsg ResData;
        public TilePointData BasePointData;
        public WorldCastleFunType CastleFunType;
        public bool ForceRemoveCache;
        public bool IsDirty;
        public bool MarkDel;
        public int SearchPriority;

        /// <summary>
        /// A player's city, the one point type that has function points around it.
        /// </summary>
        public bool IsBuildType()
        {
            return Type == WorldPointType.PointtypeUser;
        }

        public string GlobalTimerGuid;
    }
}
