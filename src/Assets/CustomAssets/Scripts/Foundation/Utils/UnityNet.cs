/*
 * Wraps UnityWebRequest in fire-and-forget helpers. Each public entry point starts a coroutine on
 * Utility.Instance, which sends the request, waits for it to finish, and then calls the caller's
 * success or error delegate on a later frame. SendWebRequest, DownloadTxt and DownloadBytes first
 * prefix the path with the singleton's BaseUrl, while PostRequest, PutRequest and HttpLogError use
 * the url as given. Only isNetworkError failures reach the error delegates; any reply that does
 * arrive goes to the success path, whatever its HTTP status. ClientIp and ResolveIp are standalone
 * address helpers and share no state with the request methods.
 */
using System;
using System.Collections;
using System.Text;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Google.Protobuf;
using UnityEngine;
using UnityEngine.Networking;
using NetworkInterface = System.Net.NetworkInformation.NetworkInterface;

namespace Assets.CustomAssets.Scripts.Foundation.Utils
{
    public class UnityNet : NoObjSingleton<UnityNet>
    {
        /// <summary>
        /// Passed as the second ErrorHandler argument by the three coroutines that take an
        /// ErrorHandler; a PostErrorHandler gets only the error message.
        /// </summary>
        private const string NetError = "NetworkError";

        /// <summary>
        /// Joined to relative paths by plain string concatenation with no separator added, so
        /// "base/" plus "a.txt" gives "base/a.txt". A null BaseUrl leaves just the relative path.
        /// </summary>
        public string BaseUrl { get; set; }

        public static string ClientIp()
        {
            string ip = UnityEngine.Network.player.externalIP;
            // Unity reports this exact sentinel when no external address is known; the comparison
            // is case-sensitive, and any other value is returned as it is.
            if (ip.Equals("UNASSIGNED_SYSTEM_ADDRESS"))
            {
                ip = UnityEngine.Network.player.ipAddress;
            }

            return ip;
        }


        public static string ResolveIp(string url)
        {
            url = url.Replace("http://", string.Empty);
            url = url.Replace("https://", string.Empty);

            int index = url.IndexOf("/", StringComparison.Ordinal);
            if (index >= 0)
            {
                url = url.Substring(0, index);
            }

            try
            {
                // A synchronous DNS lookup that returns the first listed address. A thrown
                // exception and an empty address list both end at string.Empty, so callers cannot
                // tell them apart.
                System.Net.IPHostEntry IPHE = System.Net.Dns.GetHostEntry(url);
                if (IPHE.AddressList.Length > 0)
                {
                    return IPHE.AddressList[0].ToString();
                }
            }
            catch
            {
                Debug.Log("Could not get IP for URL " + url);
            }

            return string.Empty;
        }

        public static void SendWebRequest(string url, IMessage packet, OkHandler okHandler, ErrorHandler errorHandler = null)
        {
            // Returns before any response arrives, because the work runs later in
            // RealSendWebRequest.
            string httpUrl = NoObjSingleton<UnityNet>.Instance.BaseUrl + url;
            BaseSendWebRequest(httpUrl, packet, okHandler, errorHandler);
        }

        public static void DownloadTxt(string url, DownloadTxtOk okHandler, ErrorHandler errorHandler = null)
        {
            string downloadPath = NoObjSingleton<UnityNet>.Instance.BaseUrl + url;
            BaseDownloadTxt(downloadPath, okHandler, errorHandler);
        }

        /// <summary>
        /// Unlike DownloadTxt, errorHandler has no default here, although RealDownloadBytes still
        /// accepts null.
        /// </summary>
        public static void DownloadBytes(string url, DownloadBytesOk okHandler, ErrorHandler errorHandler)
        {
            string downloadPath = NoObjSingleton<UnityNet>.Instance.BaseUrl + url;
            BaseDownloadBytes(downloadPath, okHandler, errorHandler);
        }

        public static void PostRequest(string url, WWWForm form, PostOkHandler okHandler, PostErrorHandler errorHandler)
        {
            // BaseUrl is not prepended here; the url must already be absolute.
            Utility.Instance.StartCoroutine(RealPostRequest(url, form, okHandler, errorHandler));
        }

        public static void PutRequest(string url, string data)
        {
            Utility.Instance.StartCoroutine(RealPutRequest(url, data));
        }

        public static void HttpLogError(string url)
        {
            // The response is never inspected; HttpLogRequest only waits for the request to
            // finish.
            Utility.Instance.StartCoroutine(HttpLogRequest(url));
        }

        protected static void BaseSendWebRequest(string url, IMessage packet, OkHandler okHandler, ErrorHandler errorHandler)
        {
            Utility.Instance.StartCoroutine(RealSendWebRequest(url, packet, okHandler, errorHandler));
        }

        protected static void BaseDownloadTxt(string url, DownloadTxtOk okHandler, ErrorHandler errorHandler)
        {
            Utility.Instance.StartCoroutine(RealDownloadTxt(url, okHandler, errorHandler));
        }

        protected static void BaseDownloadBytes(string url, DownloadBytesOk okHandler, ErrorHandler errorHandler)
        {
            Utility.Instance.StartCoroutine(RealDownloadBytes(url, okHandler, errorHandler));
        }


        #region Coroutine

        protected static IEnumerator RealSendWebRequest(string url, IMessage packet, OkHandler okHandler, ErrorHandler errorHandler)
        {
            // The body is the packet's ToString text, not its binary protobuf encoding. okHandler
            // is called without a null check, so it must be supplied.
            UnityWebRequest request = UnityWebRequest.Post(url, packet.ToString());
            // Yielding the send operation suspends the coroutine until the request completes or
            // fails.
            yield return request.Send();
            if (request.isNetworkError)
            {
                if (errorHandler != null)
                {
                    errorHandler(request.error, NetError);
                }
            }
            else
            {
                // Hands over the raw response bytes.
                okHandler(request.downloadHandler.data);
            }
        }

        protected static IEnumerator RealDownloadTxt(string url, DownloadTxtOk okHandler, ErrorHandler errorHandler)
        {
            UnityWebRequest request = UnityWebRequest.Get(url);
            yield return request.Send();
            if (request.isNetworkError)
            {
                if (errorHandler != null)
                {
                    errorHandler(request.error, NetError);
                }
            }
            else
            {
                // Hands over the download handler's text decoding of the response.
                okHandler(request.downloadHandler.text);
            }
        }

        protected static IEnumerator RealDownloadBytes(string url, DownloadBytesOk okHandler, ErrorHandler errorHandler)
        {
            UnityWebRequest request = UnityWebRequest.Get(url);
            yield return request.Send();
            if (request.isNetworkError)
            {
                if (errorHandler != null)
                {
                    errorHandler(request.error, NetError);
                }
            }
            else
            {
                okHandler(request.downloadHandler.data);
            }
        }

        protected static IEnumerator RealPostRequest(string url, WWWForm form, PostOkHandler okHandler, PostErrorHandler errorHandler)
        {
            UnityWebRequest request = UnityWebRequest.Post(url, form);
            yield return request.Send();
            if (request.isNetworkError)
            {
                if (errorHandler != null)
                {
                    errorHandler(request.error);
                }
            }
            else
            {
                // Both handlers are optional here, and the response bytes are decoded as UTF-8
                // before okHandler receives them.
                if (okHandler != null)
                {
                    string jsonString = Encoding.UTF8.GetString(request.downloadHandler.data);
                    okHandler(jsonString);
                }
            }
        }

        protected static IEnumerator RealPutRequest(string url, string data)
        {
            UnityWebRequest request = UnityWebRequest.Put(url, data);
            // Has no callback; a network failure is only logged, together with the url and the
            // data.
            yield return request.Send();
            if (request.isNetworkError)
            {
                EDebug.Log("UnityWebRequest.Put Error, Url: " + url + " data: " + data);
            }
        }

        protected static IEnumerator HttpLogRequest(string url)
        {
            UnityWebRequest request = UnityWebRequest.Get(url);
            // The response is discarded.
            yield return request.Send();
        }

        #endregion
    }
}
