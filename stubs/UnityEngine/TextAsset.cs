// Stand-in for UnityEngine.TextAsset: the contents of a data file under the resources folder.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        public TextAsset()
            : this(new byte[0])
        {
        }

        public TextAsset(byte[] bytes)
        {
            _bytes = bytes;
        }

        public byte[] bytes
        {
            get { return (byte[])_bytes.Clone(); }
        }

        public string text
        {
            get { return new UTF8Encoding(false).GetString(_bytes).TrimStart('\uFEFF'); }
        }
    }
}
