// Stand-in for UnityEngine.Networking.UnityWebRequest: an HTTP request over HttpClient, completed on a worker thread.
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        private static readonly HttpClient _client = new HttpClient();
        private readonly HttpMethod _method;
        private readonly string _url;
        private readonly HttpContent _content;

        private UnityWebRequest(HttpMethod method, string url, HttpContent content)
        {
            _method = method;
            _url = url;
            _content = content;
        }

        public bool isNetworkError { get; private set; }

        public string error { get; private set; }

        public DownloadHandler downloadHandler { get; private set; } = new DownloadHandler(new byte[0]);

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(HttpMethod.Get, uri, null);
        }

        // Unity URL-encodes a string body and sends it as a form.
        public static UnityWebRequest Post(string uri, string postData)
        {
            return new UnityWebRequest(HttpMethod.Post, uri, Form(WebUtility.UrlEncode(postData)));
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest(HttpMethod.Post, uri, Form(formData.Encoded));
        }

        public static UnityWebRequest Put(string uri, string bodyData)
        {
            return new UnityWebRequest(HttpMethod.Put, uri, new ByteArrayContent(Encoding.UTF8.GetBytes(bodyData)));
        }

        public AsyncOperation Send()
        {
            var operation = new AsyncOperation();
            // The request runs on a pool thread, which completes the operation and sets the fields
            // whenever the reply lands; Unity completes requests on the main thread.
            Task.Run(async () =>
            {
                try
                {
                    using (var response = await _client.SendAsync(new HttpRequestMessage(_method, _url) { Content = _content }))
                    {
                        // A 4xx or 5xx reply is stored as a body here, and error stays unset;
                        // Unity fills error for such replies.
                        downloadHandler = new DownloadHandler(await response.Content.ReadAsByteArrayAsync());
                    }
                }
                catch (Exception e)
                {
                    isNetworkError = true;
                    error = e.Message;
                }
                operation.Complete();
            });
            return operation;
        }

        private static HttpContent Form(string body)
        {
            return new StringContent(body, Encoding.UTF8, "application/x-www-form-urlencoded");
        }
    }
}
