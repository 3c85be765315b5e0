/*
 * A loading step that tracks the download of the necessary asset bundles. Its coroutine asks
 * GmPlatform for the resource list once, then waits one frame at a time until DownLoadAssetBundle
 * raises AllNecessaryResUpdateOk. If Md5 is empty, the coroutine ends at once without sending the
 * request. Progress events move the slider up to 90 percent and update a size-and-speed label.
 * Once all bytes have arrived, a separate coroutine fills the rest of the slider. The event
 * handlers are attached only while the component is enabled.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.LoadingProgress;
using Assets.CustomAssets.Scripts.Foundation.Res;

namespace Assets.CustomAssets.Scripts.Model.Account
{
    public class AssetBundleLoadingItem : LoadingItemBase
    {
        [SerializeField]
        protected Slider NecessaryDownLoadSlider;

        [SerializeField]
        protected Text NecessaryProgressText;

        [SerializeField]
        protected string Url;
        
        [SerializeField]
        protected string Md5;
        
        /// <summary>
        /// Set only by OnAllNecessaryResUpdateOk; the loading coroutine loops until this flag is
        /// true.
        /// </summary>
        private bool _necessaryResUpdateOk;
        /// <summary>
        /// Makes sure the resource-list request goes out once per instance, even though CdnCallback
        /// runs on every frame of the wait; any retries are left to GmPlatform.
        /// </summary>
        private bool _cdnCallBackReturn;
        private float _lastTime;
        private long _networkSpeed;
        /// <summary>
        /// Counts elapsed time in fixed _refreshTime steps rather than measured time; it is the
        /// divisor for the average speed.
        /// </summary>
        private float _tempTime;
        private bool _isPretend;

        private float _refreshTime = 2f;

        protected override void OnEnable()
        {
            base.OnEnable();
            DownLoadAssetBundle.AllNecessaryResUpdateOk  += OnAllNecessaryResUpdateOk;
            DownLoadAssetBundle.OnNecessaryResUpdateProgress += OnNecessaryResUpdateProgress; 
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            DownLoadAssetBundle.AllNecessaryResUpdateOk  -= OnAllNecessaryResUpdateOk;
            DownLoadAssetBundle.OnNecessaryResUpdateProgress -= OnNecessaryResUpdateProgress; 
        }
        
        protected override IEnumerator ActualLoadingCoroutine()
        {
            while (!_necessaryResUpdateOk)
            {
                if (string.IsNullOrEmpty(Md5))
                {
                    break;
                }
                CdnCallback(Md5, Url);
                yield return null;
            }
        }

        private void CdnCallback(string md5, string url)
        {
            if (!_cdnCallBackReturn)
            {
                NoObjSingleton<GmPlatform>.Instance.RequestResourceListUrlAndMd5();
                _cdnCallBackReturn = true;
            }
        }
        

        //隐藏进度条
        private void OnAllNecessaryResUpdateOk()
        {
            NecessaryDownLoadSlider.gameObject.SetActive(false);
            NecessaryProgressText.gameObject.SetActive(false);
            _necessaryResUpdateOk = true;
        }

        private void OnNecessaryResUpdateProgress(long currentProgress, long totalProgress)
        {
            // Downloaded bytes fill at most 0.9 of the slider. For example, 512 of 1024 bytes
            // gives 0.45. PretendProgress fills the remaining tenth.
            NecessaryDownLoadSlider.value = ((float)currentProgress) / totalProgress * 0.9f;
            // 这种方式更新显示的文字速度会比较稳定，比随便某一次taskCompletion计算出的速度更准确
            if (Time.time - _lastTime > _refreshTime)
            {
                // Each time more than 2 seconds have passed since the last sample, 2 seconds are
                // added to _tempTime and the speed is recomputed as total bytes over that time.
                // For example, 3,000,000 bytes at the first sample gives 1,500,000 bytes per
                // second. The speed stays 0 until the first sample.
                _tempTime += _refreshTime;
                _networkSpeed = (long)(currentProgress / _tempTime);
                _lastTime = Time.time;
            }

            // Integer division shows whole kilobytes, so 1536 bytes is shown as 1KB.
            NecessaryProgressText.text = (currentProgress / 1024) + "KB / " + (totalProgress / 1024) + "KB   "
                                         + Utility.GetReadableFilesize(_networkSpeed) + "/s";
            if (currentProgress >= totalProgress)
            {
                StartPretendProgress();
            }
        }

        private void StartPretendProgress()
        {
            // Because _isPretend is set, later progress events at or past the total cannot start a
            // second fill.
            if (!_isPretend)
            {
                Utility.UtilityStartCoroutine(PretendProgress());
            }
        }

        IEnumerator PretendProgress()
        {
            _isPretend = true;
            var count = Singleton<DownLoadAssetBundle>.Instance.WaitForDecompressNecessaryAssetCount;
            // Adds 0.002 every 0.05 seconds, which is 0.04 per second, so going from 0.9 to 1.0
            // takes about 50 steps, or 2.5 seconds.
            var number = 0.002f;
            while (NecessaryDownLoadSlider.value < 1.0f)
            {
                NecessaryDownLoadSlider.value += number;
                yield return new WaitForSeconds(0.05f);
            }
        }
    }
}
