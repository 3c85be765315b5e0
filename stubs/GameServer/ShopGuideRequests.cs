// Part of the game server stand-in: its answers for the shop, the guide and gift money.
using Com.Albetro.Cod.Protocol;

namespace GameServer
{
    public class ShopGuideRequests
    {
        private readonly Server _server;

        public ShopGuideRequests(Server server)
        {
            _server = server;
        }
    }
}
