/*
 * Waits one frame, loads the configured scene with the configured mode through
 * SceneManager.LoadScene (the non-async variant), then starts the "begin_1" background audio at
 * volume 0.5.
 */
using Assets.CustomAssets.Scripts.Foundation.Sound;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.CustomAssets.Scripts.Foundation.LoadingProgress
{
public class LoadingSceneAsyncItem : LoadingItemBase
{
  [SerializeField]
  protected string SceneName;

  [SerializeField]
  protected LoadSceneMode LoadSceneMode;

  protected override IEnumerator ActualLoadingCoroutine()
  {
    yield return null;
    SceneManager.LoadScene(SceneName, LoadSceneMode);
        SoundManager.PlayBgAudio("begin_1", .5f);
  }
}
}
