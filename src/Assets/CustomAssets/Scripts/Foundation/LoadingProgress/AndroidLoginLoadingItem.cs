/*
 * On Android, first initializes every entry in the platform login controller's list, then tries to
 * log in with each entry when the stored new-player flag is zero; on any other platform it
 * finishes at once. Both steps walk the list by index and advance only from inside the
 * controller's callback, so each request waits for the previous reply. Whichever step ends last
 * sets the done flag, which the coroutine checks once per frame before it returns.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.PlatformLogin;
using System.Collections;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.LoadingProgress
{
public class AndroidLoginLoadingItem : LoadingItemBase
{
    /// <summary>
    /// Becomes true only when initialization or login has run out of entries, or right away on a
    /// non-Android platform.
    /// </summary>
    private bool done = false;
    /// <summary>
    /// After any login reports Success, later calls skip the remaining entries and go straight to
    /// finishing.
    /// </summary>
    private bool finishLogin = false;

    public AndroidLoginLoadingItem()
    {
    }

    protected override IEnumerator ActualLoadingCoroutine()
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            done = true;
        }
        else
        {
            TryPlatformInit(0);
        }
        while (!done)
        {
            yield return null;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    private void TryPlatformInit(int index)
    {
        if (Singleton<PlatformLoginController>.Instance.PlatformList.Length > index)
        {
            PlatformLogin.PlatformLogin platformLogin = Singleton<PlatformLoginController>.Instance.PlatformList[index];
            int iD = platformLogin.GetID();
            Singleton<PlatformLoginController>.Instance.Init(iD, delegate (PlatformLoginActionType initState)
            {
                // Moves to the next entry whatever state the init callback reports, so one entry's
                // result does not stop the others from initializing.
                TryPlatformInit(index + 1);
            });
        }
        else
        {
            // GetInt returns 0 when the key is missing, so a device that never stored the flag
            // also goes on to the login attempts.
            int flag = PlayerPrefs.GetInt("IsNewPlayerFlag");
            if (flag == 0)
            {
                TryPlatformLogin(0);
            }
            else
            {
                done = true;
            }
        }
    }

    private void TryPlatformLogin(int index)
    {
        if (Singleton<PlatformLoginController>.Instance.PlatformList.Length > index && !finishLogin)
        {
            PlatformLogin.PlatformLogin platformLogin = Singleton<PlatformLoginController>.Instance.PlatformList[index];
            int iD = platformLogin.GetID();
            Singleton<PlatformLoginController>.Instance.Login(iD, delegate (PlatformLoginActionType loginState)
            {
                if (loginState == PlatformLoginActionType.Success)
                {
                    finishLogin = true;
                }
                // Advances even after a failure. For example, with two entries where entry 0
                // succeeds, the call for index 1 sees finishLogin set and ends by setting done.
                TryPlatformLogin(index + 1);
            });
        }
        else
        {
            done = true;
        }
    }
}
}
