// Stand-in for UnityEngine.NetworkPlayer: this machine, with no server-assigned external address.
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace UnityEngine
{
    public struct NetworkPlayer
    {
        public string externalIP
        {
            // A fixed text here, whatever has connected; Unity fills in the outside address once
            // an external connection has been made.
            get { return "UNASSIGNED_SYSTEM_ADDRESS"; }
        }

        public string ipAddress
        {
            get
            {
                var address = Dns.GetHostAddresses(Dns.GetHostName()).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
                return (address ?? IPAddress.Loopback).ToString();
            }
        }
    }
}
