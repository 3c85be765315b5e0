/*
 * Switches background music when a scene finishes loading. It listens to the loader's completion
 * event only while enabled and maps three scene names to default tracks at half volume.
 */
using System;
using Assets.CustomAssets.Scripts.Foundation.Sound;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.CustomAssets.Scripts.View.Audio
{
  public class SceneAudioManager : Foundation.Common.Singleton<SceneAudioManager>
  {
    protected void OnEnable()
    {
      SceneLoadManager.LoadSceneCompleteAction += OnSceneChange;
    }

    protected override void OnDisable()
    {
      // The base singleton's disable logic runs before the handler is removed.
      base.OnDisable();
      SceneLoadManager.LoadSceneCompleteAction -= OnSceneChange;
    }

    /// <summary>
    /// Any other scene name leaves the current background track playing.
    /// </summary>
    void OnSceneChange(string sceneName)
    {
      if (sceneName == "WorldMapScene")
      {
        SoundManager.PlayBgAudio(AudioNameEnum.World_Default_Background.ToString(), 0.5f);
      }
      else if (sceneName == "PVPScene")
      {
        SoundManager.PlayBgAudio(AudioNameEnum.PVP_Default_Background.ToString(), 0.5f);
      }
      else if (sceneName == "CityScene")
      {
        SoundManager.PlayBgAudio(AudioNameEnum.City_Default_Background.ToString(), 0.5f);
      }
    }
  }
}
