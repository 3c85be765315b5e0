/*
 * Drives the loading screen from start to hand-off. StartLoading shows the root and starts the
 * items manager. While this object is enabled, it listens to static events: each progress change
 * pushes the shared pretend loading rate into LoadingView. When every item reports complete, it
 * logs the elapsed time, waits DelayGotoNextStateTime, advances the animator, hides the percent
 * text and loads local mails. The start button then hides this object, which removes the event
 * subscriptions, and starts the forced guide.
 */
using System;
using System.Collections;

using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.LoadingProgress;
using Assets.CustomAssets.Scripts.Foundation.Res;

using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.ModelView.Ui;

using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Loading
{
    public class Loading : MonoBehaviour
    {
        /// <summary>
        /// Manager whose StartProgress begins item loading; its GameObject is activated only after
        /// StartProgress has been called.
        /// </summary>
        [SerializeField]
        protected LoadingItemsManagerBase LoadingItemManager;

        /// <summary>
        /// Seconds to wait after all items finish before the animator is advanced; default 1.
        /// </summary>
        [SerializeField]
        protected float DelayGotoNextStateTime = 1.0f;

        [SerializeField]
        protected GameObject LoadingRoot;

        [SerializeField]
        protected Button StartBtn;

        [SerializeField]
        protected GameObject Slider;

        [SerializeField]
        protected GameObject DownloadBundleSlider;

        [SerializeField]
        protected Animator LoadingAnimator;
        
        /// <summary>
        /// Reached from BeginLoad when the animator enters its state; the root is shown before
        /// progress starts so the view exists when progress events arrive.
        /// </summary>
        public void StartLoading()
        {
            LoadingRoot.SetActive(true);
            LoadingItemManager.StartProgress();
            StartCoroutine(LazyDestroySplash());
            LoadingItemManager.gameObject.SetActive(true);
        }
        protected void OnEnable()
        {
            OnEnableEvents();

            StartBtn.onClick.AddListener(OnStartClick);
        }

        private void OnStartClick()
        {
            // Deactivating this object runs OnDisable, so no further loading events reach this
            // component after the player joins.
            gameObject.SetActive(false);
            Singleton<Ui.guide.ForceGuideManager>.Instance.StartGuide();
            CommonUtils.AddUserLog("User", "joinGame");
            CommonUtils.SendUserLog();
            CommonUtils.SendLog("joinCityScene");
        }

        protected void OnDisable()
        {
            OnDisableEvents();
        }

        protected void OnEnableEvents()
        {
            LoadingItemBase.AllItemsLoadingCompleteEvent += OnAllItemsLoadingCompleteEvent;
            LoadingItemBase.LoadingProgressChangeEvent += OnLoadingProgressChangeEvent;
            ResourceUpdate.OnResUpdateProgress += OnDownLoadValueChangedEvent;
        }

        protected void OnDisableEvents()
        {
            LoadingItemBase.AllItemsLoadingCompleteEvent -= OnAllItemsLoadingCompleteEvent;
            LoadingItemBase.LoadingProgressChangeEvent -= OnLoadingProgressChangeEvent;
            ResourceUpdate.OnResUpdateProgress -= OnDownLoadValueChangedEvent;
        }

        private void OnAllItemsLoadingCompleteEvent()
        {
            // Elapsed milliseconds since the manager's shared start time, truncated to int; a 2.5
            // s load logs "2500".
            CommonUtils.SendLog("loadingItem_all", "consume_time", ((int)(DateTime.UtcNow - LoadingItemsManagerBase.TimeStartLoad).TotalMilliseconds).ToString());
            StartCoroutine(DelayGoToNextStateCoroutine());

        }

        private IEnumerator DelayGoToNextStateCoroutine()
        {
            // WaitForSeconds follows scaled time, unlike the realtime wait in LazyDestroySplash.
            yield return new WaitForSeconds(DelayGotoNextStateTime);
            // Setting LoadingState to 1 is the animator-side signal that loading is finished.
            LoadingAnimator.SetInteger("LoadingState", 1);
            // Posting false hides the percent text through LoadingView's subscription.
            LoadingModelView.OnPercentVisibleChange.SafePostEvent(false);
            global::CustomAssets.Scripts.Model.Mail.MailManager.Instance.LoadLocalMails();
        }

        private IEnumerator LazyDestroySplash()
        {
            yield return new WaitForSecondsRealtime(0.5f);
        }

        /// <summary>
        /// Ignores which item changed and reads the single static PretendLoadingRate, so every item
        /// updates the same bar.
        /// </summary>
        private static void OnLoadingProgressChangeEvent(LoadingItemBase loadingItemBase)
        {
            LoadingView.SetValue(LoadingItemBase.PretendLoadingRate);
        }
        
        private static void OnDownLoadValueChangedEvent(long currentValue, long allValue)
        {
        }

    }
}
