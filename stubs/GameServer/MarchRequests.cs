// Part of the game server stand-in: its answers for marches, marks and moving the city.
using Com.Albetro.Cod.Protocol;

namespace GameServer
{
    public class MarchRequests
    {
        private readonly Server _server;

        public MarchRequests(Server server)
        {
            _server = server;
        }
    }
}
