/*
 * Fetches the resource list hash and location from a platform service and passes them to
 * DownLoadAssetBundle. RequestResourceListUrlAndMd5 posts a signed form through
 * UnityNet.PostRequest. GetResourceListOk parses the JSON reply into GmPlatformResult. On code 0
 * it hands body.hashCode and body.url to CheckDownLoadResourceList. Transport errors and non-zero
 * codes both schedule the same request again after two seconds, with no limit on the number of
 * attempts.
 */
using System.Collections;
using System.Collections.Generic;
using System.Security.Policy;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Res;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Newtonsoft.Json;
using UnityEngine;
using Utility = Assets.CustomAssets.Scripts.Foundation.Common.Utility;

namespace Assets.CustomAssets.Scripts.Model.Account
{
    public class GmPlatform : NoObjSingleton<GmPlatform>
    {
        /// <summary>
        /// The field names are the JSON keys that Json.NET binds to, so renaming a field changes
        /// which reply key fills it.
        /// </summary>
        public class SubRes
        {
            public string name;
            public string url;
            public string hashcode;
            public int    length;
            public string zipHashCode;
            public int zipLength;
        }
        
        public class MsgBody
        {
            public string hashCode;
            public int length;
            public string zipHashCode;
            public int zipLength;
            public string url;
            public List<SubRes> res = new List<SubRes>();
        }
        
        /// <summary>
        /// The top-level reply. GetResourceListOk treats code 0 as success and anything else as a
        /// reason to retry.
        /// </summary>
        public class GmPlatformResult
        {
            public int code;
            public string message;
            public MsgBody body;
        }
        
        protected string DebugGmUrl = "http://gm-debug.example:8100/services/v1/resource/get/10013001";
        protected string ReleaseGmRrl = "https://account-api.example/services/v1/resource/get/10013001";
        /// <summary>
        /// Added after the sorted fields only when the signature is computed; it is never sent as a
        /// form field.
        /// </summary>
        protected const string AppKey = "YOUR_APP_KEY";

        public void RequestResourceListUrlAndMd5()
        {
            WWWForm form = new WWWForm();
            // The sorted keys give a stable signing order: appVersion, country, isTest, osType,
            // serverId.
            SortedDictionary<string, string> queryDict = new SortedDictionary<string, string>();
            queryDict.Add("appVersion", Application.version);
            queryDict.Add("osType", GameMain.Platform);
            queryDict.Add("country", "CN");
            queryDict.Add("isTest", "0");
            queryDict.Add("serverId", "1");

            string queryUrl = string.Empty;
            foreach (string key in queryDict.Keys)
            {
                // With version 1.0, the signed string becomes
                // "appVersion=1.0&country=CN&isTest=0&osType=…&serverId=1&" followed by "key=" and
                // the app key, and its MD5 becomes sig.
                queryUrl += string.Format("{0}={1}&", key, queryDict[key]);
            }

            queryUrl += string.Format("key={0}", AppKey);
            string sig = Utility.GetStringMd5(queryUrl);
            
            foreach (string key in queryDict.Keys)
            {
                // The form carries the same five pairs plus sig, so the signed string and the form
                // fields must stay built from the same dictionary.
                form.AddField(key, queryDict[key]);
            }
            form.AddField("sig", sig);
            
            // Development builds use the debug endpoint, and other builds use the release one.
            string url = UnityEngine.Debug.isDebugBuild ? DebugGmUrl : ReleaseGmRrl;
            UnityNet.PostRequest(url, form, GetResourceListOk, GetResourceListError);
        }
        
        /// <summary>
        /// Errors are logged and the request is sent again after a pause, since
        /// AssetBundleLoadingItem never resends it.
        /// </summary>
        private void GetResourceListError(string errormsg)
        {
            UnityEngine.Debug.LogError("GmPlatForm request error: " + errormsg);
            Utility.UtilityStartCoroutine(RequestAgain());
        }

        private IEnumerator RequestAgain()
        {
            yield return new WaitForSeconds(2f);
            RequestResourceListUrlAndMd5();
        }
        
        private void GetResourceListOk(string result)
        {
            GmPlatformResult res = JsonConvert.DeserializeObject<GmPlatformResult>(result);
            // A non-zero code is logged and the request is sent again, as on an error.
            if (res.code != 0)
            {
                UnityEngine.Debug.Log("GmPlatForm response error, code = " + res.code + " msg: " + res.message);
                Utility.UtilityStartCoroutine(RequestAgain());
                return;
            }
            
            // Only the hash and url are handed on, to start the resource check.
            DownLoadAssetBundle.Instance.CheckDownLoadResourceList(res.body.hashCode, res.body.url);
        }
    }
}
