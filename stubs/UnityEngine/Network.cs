// Stand-in for UnityEngine.Network, the legacy networking: only this player's own addresses.
namespace UnityEngine
{
    public static class Network
    {
        public static NetworkPlayer player
        {
            get { return new NetworkPlayer(); }
        }
    }
}
