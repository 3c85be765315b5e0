// Part of the game server stand-in: its answers for mail, tasks and commissions.
using Com.Albetro.Cod.Protocol;

namespace GameServer
{
    public class MailRequests
    {
        private readonly Server _server;

        public MailRequests(Server server)
        {
            _server = server;
        }
    }
}
