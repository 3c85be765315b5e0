/*
 * Manages the scene's loading items. Awake deactivates each item that reports no need for loading.
 * StartProgress resets the shared order counter and start time, then lets each item add its weight
 * to AllRate, which LoadingItemBase divides by to get the overall rates.
 */
using UnityEngine;
using System;

namespace Assets.CustomAssets.Scripts.Foundation.LoadingProgress
{
    public class LoadingItemsManagerBase : MonoBehaviour
    {
        public static float AllRate = 0;
        [SerializeField]
        protected LoadingItemBase[] LoadingItems;
        public static int LoadingItemIndex;
        public static DateTime TimeStartLoad;

        protected void Awake()
        {
            foreach (var item in LoadingItems)
            {
                item.gameObject.SetActive(item.NeedLoading);
            }
        }

        public void StartProgress()
        {
            LoadingItemIndex = 0;
            TimeStartLoad = DateTime.UtcNow;
            foreach (var item in LoadingItems)
            {
                item.StartProgress();
            }
        }
    }
}
