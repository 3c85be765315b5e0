// Part of the game server stand-in: its answers for the world map's points and views.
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
