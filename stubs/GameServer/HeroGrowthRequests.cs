// Part of the game server stand-in: its answers for a hero's exp, rank, talents and composing.
using Com.Albetro.Cod.Protocol;

namespace GameServer
{
    public class HeroGrowthRequests
    {
        private readonly Server _server;

        public HeroGrowthRequests(Server server)
        {
            _server = server;
        }
    }
}
