/*
 * Finishes once PretendTimer seconds have passed, checked each frame against realtimeSinceStartup,
 * so time scale does not affect the wait.
 */
using System.Collections;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.LoadingProgress
{
public class LoadingWaitTimeItem : LoadingItemBase
{
  public LoadingWaitTimeItem()
  {
  }

  #region implemented abstract members of LoadingItemBase
  protected override IEnumerator ActualLoadingCoroutine()
  {
    float startTime = Time.realtimeSinceStartup;
    while (true)
    {
      if ((Time.realtimeSinceStartup - startTime) >= PretendTimer)
      {
        yield break;
      }
      yield return null;
    }
  }
  #endregion
}
}
