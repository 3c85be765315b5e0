/*
 * Base for loading steps that download one asset bundle into Unity's cache by URL and version,
 * then record the download in PlayerPrefs. NeedLoading stays true until the key built from Url and
 * Version exists. The completion handler writes that key, but only when the completed item is this
 * one.
 */
using System.Collections;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.LoadingProgress
{
public abstract class AssetBundlesDownloadItemBase : LoadingItemBase
{
    protected abstract int Version
    {
        get;
    }

    protected abstract string Url
    {
        get;
    }

    public override bool NeedLoading
    {
        get
        {
            // A new Url or Version gives a new key, for example "AssetBundle:<url>:3" becoming
            // ":4", so a new bundle version loads again.
            return !PlayerPrefs.HasKey(PlayerPrefsKey);
        }
    }

    protected virtual string PlayerPrefsKey
    {
        get
        {
            return "AssetBundle:" + Url + ":" + Version;
        }
    }

    protected AssetBundlesDownloadItemBase()
    {
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        LoadingItemBase.LoadingCompleteEvent += OnLoadingCompleteEvent;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        LoadingItemBase.LoadingCompleteEvent -= OnLoadingCompleteEvent;
    }

    protected override IEnumerator ActualLoadingCoroutine()
    {
        // LoadFromCacheOrDownload needs the cache system to be ready first.
        while (!Caching.ready)
        {
            yield return null;
        }
        using (WWW uwr = WWW.LoadFromCacheOrDownload(Url, Version))
        {
            yield return uwr;
            if (uwr.error != null)
            {
                // The exception ends the loading coroutine before completion is posted, so the
                // PlayerPrefs key is not written.
                throw new System.Exception("WWW download had an error:" + uwr.error);
            }
            // Only the cached copy is needed, so the loaded bundle is unloaded along with its
            // loaded objects.
            uwr.assetBundle.Unload(true);
        }
    }

    protected virtual void OnLoadingCompleteEvent(LoadingItemBase loadingItemBase)
    {
        if (loadingItemBase != this)
        {
            return;
        }
        PlayerPrefs.SetInt(PlayerPrefsKey, 1);
    }
}
}
