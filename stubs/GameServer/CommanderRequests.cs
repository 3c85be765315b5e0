// Part of the game server stand-in: its answers for the commander, ranking, settings, the shop, the guide and gift money.
using Com.Albetro.Cod.Protocol;

namespace GameServer
{
    public class CommanderRequests
    {
        private readonly Server _server;

        public CommanderRequests(Server server)
        {
            _server = server;
        }
    }
}
