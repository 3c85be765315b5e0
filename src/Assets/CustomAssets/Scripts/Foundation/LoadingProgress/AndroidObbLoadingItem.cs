/*
 * Checks for the main OBB expansion file and, when it is missing, requests a download and waits
 * for a native reply. This path runs only when the OBB flag is on and the app is on Android;
 * otherwise OnEnable finishes the item at once. The static instance field lets the static native
 * callback reach the enabled item, and OnObbCheckOK sets the Done flag that the coroutine checks
 * each frame. After that the coroutine posts AndroidObbLoadingFinish.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.NativeCaller;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.LoadingProgress
{
public class AndroidObbLoadingItem : LoadingItemBase
{
    /// <summary>
    /// Assigned in OnEnable only when the OBB check actually runs; RequestObbDownloadCallback reads
    /// it to find the waiting item.
    /// </summary>
    public static AndroidObbLoadingItem _AndroidObbLoadingItemInstance = null;

    private bool Done = false;
    /// <summary>
    /// Private, and the only value this code ever gives it is false, so OnEnable returns early here
    /// on every platform.
    /// </summary>
    private static bool USE_OBB_FLAG = false;

    public static Action AndroidObbLoadingFinish;

    public AndroidObbLoadingItem()
    {
    }

    protected override IEnumerator ActualLoadingCoroutine()
    {
        while (!Done)
        {
            yield return null;
        }
        // Posted exactly once, after Done is set, whichever path set it.
        Utility.SafePostEvent(AndroidObbLoadingFinish);
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        if (!USE_OBB_FLAG || Application.platform != RuntimePlatform.Android)
        {
            Done = true;
            return;
        }

        _AndroidObbLoadingItemInstance = this;

        StartObbCheck();
    }

    #region obb

    protected void StartObbCheck()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // 获取资源对应的路径
            string targetExpansionFilePath = GooglePlayDownloader.GetExpansionFilePath();
            if (targetExpansionFilePath == null)
            {
                EDebug.Log("StartObbCheck : GetExpansionFilePath failed!");
                return;
            }

            // 查找主obb文件是否存在
            string mainOBBPath = GooglePlayDownloader.GetMainOBBPath(targetExpansionFilePath);
            if (mainOBBPath == null)
            {
                // 没找到主OBB文件，请求download
                NoObjSingleton<NativeController>.Instance.RegisterNativeCallback("RequestObbDownloadCallback", RequestObbDownloadCallback);
                GooglePlayDownloader.FetchOBB();

                return;
            }
        }
        // Reached when the platform is not Android or when the main OBB file is already present.
        OnObbCheckOK();
    }

    public static void RequestObbDownloadCallback(List<List<string>> resultCodeList)
    {
        // 返回值检测
        if (resultCodeList == null || resultCodeList.Count == 0 || resultCodeList[0] == null || resultCodeList[0].Count == 0)
        {
            EDebug.Log("RequestObbDownloadCallback : return result format error");
            return;
        }

        if (_AndroidObbLoadingItemInstance == null)
        {
            EDebug.Log("RequestObbDownloadCallback : no loading item instance");
            return;
        }

        // 第一个值为错误码。如果是0或-1，检测完毕，继续下一步处理
        string errorCode = resultCodeList[0][0];
        // Any other code is only logged, so Done stays false and the coroutine keeps yielding.
        if (errorCode.Equals("0") || errorCode.Equals("-1"))
        {
            _AndroidObbLoadingItemInstance.OnObbCheckOK();
        }
        else
        {
            _AndroidObbLoadingItemInstance.OnObbCheckError(errorCode);
        }
    }

    protected void OnObbCheckOK()
    {
        Done = true;
    }

    protected void OnObbCheckError(string errorCode)
    {
        EDebug.Log("OnObbCheckError : " + errorCode);
    }
    #endregion
}
}
