using System;
using System.Collections;
using Assets.CustomAssets.Scripts.Foundation.Common;
using UnityEngine;
using UnityEngine.Networking;

namespace Assets.CustomAssets.Scripts.Foundation.Res
{
    /// <summary>
    /// Keeps the downloaded resources in step with the resource list that the management service
    /// names. This engine loads no asset bundles, so bringing them up to date is fetching the list.
    /// </summary>
    public class DownLoadAssetBundle : Singleton<DownLoadAssetBundle>
    {
        private const string ResourceListHashKey = "ResourceListHashCode";

        public static Action AllNecessaryResUpdateOk;
        public static Action<long, long> OnNecessaryResUpdateProgress;

        /// <summary>
        /// Downloaded assets still to be unpacked; bundles are not unpacked here.
        /// </summary>
        public int WaitForDecompressNecessaryAssetCount
        {
            get { return 0; }
        }

        /// <summary>
        /// Nothing is fetched when the list's hash is the one saved at the last update.
        /// </summary>
        public void CheckDownLoadResourceList(string hashCode, string url)
        {
            if (PlayerPrefs.GetString(ResourceListHashKey) == hashCode)
            {
                Utility.SafePostEvent(AllNecessaryResUpdateOk);
                return;
            }
            StartCoroutine(DownloadResourceList(hashCode, url));
        }

        private IEnumerator DownloadResourceList(string hashCode, string url)
        {
            UnityWebRequest request = UnityWebRequest.Get(url);
            yield return request.Send();
            if (request.isNetworkError)
            {
                Debug.LogWarning("Resource list download failed: " + request.error);
                yield return new WaitForSeconds(2f);
                StartCoroutine(DownloadResourceList(hashCode, url));
                yield break;
            }
            long length = request.downloadHandler.data.Length;
            if (OnNecessaryResUpdateProgress != null)
            {
                OnNecessaryResUpdateProgress(length, length);
            }
            PlayerPrefs.SetString(ResourceListHashKey, hashCode);
            Utility.SafePostEvent(AllNecessaryResUpdateOk);
        }
    }
}
