// Part of the game server stand-in: its answers for the world map's points and views.
using System;
using Com.Albetro.Cod.Protocol;
using static Com.Albetro.Cod.Protocol.CmdWrapper.Types;

namespace GameServer
{
    public class WorldRequests
    {
        private readonly Server _server;

        public WorldRequests(Server server)
        {
            _server = server;
            _server.Follow((stream, request) =>
            {
                if (request.CmdType == CmdType.NotifyViewport)
                {
                    Server.Send(stream, CmdType.PushViewportAdd, Neighbour(NotifyViewport.Parser.ParseFrom(request.CmdData)));
                }
            });
        }

        /// <summary>
        /// Another player's city near the player's, with a resource field that he holds, and a
        /// stronger monster camp further off, where the viewport takes them in.
        /// </summary>
        private PushViewportAdd Neighbour(NotifyViewport viewport)
        {
            var home = _server.Player.Data.Coord;
            var add = new PushViewportAdd();
            var city = new WorldPoint
            {
                UUID = 4,
                Coord = new TileCoordinate { X = home.X + 3, Z = home.Z - 3 },
                Type = WorldPointType.PointtypeUser,
                HostUUID = _server.Player.Data.PlayerId + 1,
                PlayerMsg = new PlayerMsg { NickName = "Neighbour", CastleLevel = 6 }
            };
            var field = new WorldPoint
            {
                UUID = 5,
                Coord = new TileCoordinate { X = home.X - 4, Z = home.Z - 2 },
                Type = WorldPointType.PointtypeResourceSteel,
                HostUUID = city.HostUUID,
                ResourceField = new ResourceFieldMsg { CfgId = 1, RemainNum = 800 }
            };
            var monster = new WorldPoint
            {
                UUID = 6,
                Coord = new TileCoordinate { X = home.X + 12, Z = home.Z + 10 },
                Type = WorldPointType.PointtypeMonster,
                MonsterMsg = new MonsterMsg { CfgId = 2 }
            };
            foreach (var point in new[] { city, field, monster })
            {
                if (Math.Abs(point.Coord.X - viewport.Coord.X) <= viewport.Width / 2 && Math.Abs(point.Coord.Z - viewport.Coord.Z) <= viewport.High / 2)
                {
                    add.Point.Add(point);
                }
            }
            return add;
        }
    }
}
