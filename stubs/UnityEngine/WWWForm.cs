// Stand-in for UnityEngine.WWWForm: fields sent URL-encoded.
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace UnityEngine
{
    public class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            _fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        internal string Encoded
        {
            get { return string.Join("&", _fields.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value))); }
        }
    }
}
