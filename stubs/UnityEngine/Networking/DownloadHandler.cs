// Stand-in for UnityEngine.Networking.DownloadHandler: the body of a response.
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal DownloadHandler(byte[] data)
        {
            this.data = data;
        }

        public byte[] data { get; }

        public string text
        {
            get { return Encoding.UTF8.GetString(data); }
        }
    }
}
