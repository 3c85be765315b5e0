// Part of the game server stand-in: its answers for the world map's points and views.
using System;
using System.Collections.Generic;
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
        /// The points of Points(server) that the viewport takes in.
        /// </summary>
        private PushViewportAdd Neighbour(NotifyViewport viewport)
        {
            var add = new PushViewportAdd();
            foreach (var point in Points(_server))
            {
                if (Math.Abs(point.Coord.X - viewport.Coord.X) <= viewport.Width / 2 && Math.Abs(point.Coord.Z - viewport.Coord.Z) <= viewport.High / 2)
                {
                    add.Point.Add(point);
                }
            }
            return add;
        }

        /// <summary>
        /// Another player's city near the player's, with a resource field that he holds, and a
        /// stronger monster camp further off.
        /// </summary>
        public static IEnumerable<WorldPoint> Points(Server server)
        {
            var home = server.Player.Data.Coord;
            var city = new WorldPoint
            {
                UUID = 4,
                Coord = new TileCoordinate { X = home.X + 3, Z = home.Z - 3 },
                Type = WorldPointType.PointtypeUser,
                HostUUID = server.Player.Data.PlayerId + 1,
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
            return new[] { city, field, monster };
        }
    }
}
