// Part of the game server stand-in: its answers for weapons and the draw.
using Com.Albetro.Cod.Protocol;

namespace GameServer
{
    public class WeaponRequests
    {
        private readonly Server _server;

        public WeaponRequests(Server server)
        {
            _server = server;
        }
    }
}
