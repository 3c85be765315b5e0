// Part of the game server stand-in: its answers for the world map and marches.
using Com.Albetro.Cod.Protocol;

namespace GameServer
{
    public class WorldRequests
    {
        private readonly Server _server;

        public WorldRequests(Server server)
        {
            _server = server;
        }
    }
}
