// Part of the game server stand-in: its answers for the commander, renaming, energy, ranking and settings.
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
