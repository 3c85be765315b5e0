/*
 * Yields each frame until the public static PreLoadingFinish flag is true, then waits one more
 * frame.
 */
using System.Collections;

namespace Assets.CustomAssets.Scripts.Foundation.LoadingProgress
{
public class PreLoadingAssetItem : LoadingItemBase
{
  public static bool PreLoadingFinish = false;

  public PreLoadingAssetItem()
  {
  }

  protected override IEnumerator ActualLoadingCoroutine()
  {
    while (!PreLoadingFinish)
    {
      yield return null;
    }
    yield return null;
  }
}
}
