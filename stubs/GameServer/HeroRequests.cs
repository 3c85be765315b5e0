// Part of the game server stand-in: its answers for heroes, weapons and the draw.
using Com.Albetro.Cod.Protocol;

namespace GameServer
{
    public class HeroRequests
    {
        private readonly Server _server;

        public HeroRequests(Server server)
        {
            _server = server;
        }
    }
}
