// Part of the game server stand-in: its answers for the heroes' list, details and troops.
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
