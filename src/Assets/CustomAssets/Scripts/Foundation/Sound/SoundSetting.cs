/*
 * Binds a Toggle on the same GameObject to either the music or the effect switch: Start loads the
 * stored choice into the Toggle and SoundData, and setSound copies the Toggle's state back into
 * SoundData and PlayerPrefs.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.Foundation.Sound {

    public class SoundSetting : MonoBehaviour {
        [SerializeField]
        protected SoundTypeContral Sound;

        private void Start() {
            // The key is "MusicSetting" plus the enum name; 0 means on and 1 off, and a missing
            // key reads as 0, so sound defaults to on.
            GetComponent<Toggle>().isOn = PlayerPrefs.GetInt("MusicSetting" + Sound) == 0 ? true : false;
            if (Sound == SoundTypeContral.MusicSoundType) {
                Singleton<SoundData>.Instance.BgMusic = GetComponent<Toggle>().isOn;
            } else {
                Singleton<SoundData>.Instance.EffectMusic = GetComponent<Toggle>().isOn;
            }
        }

        /// <summary>
        /// Reads the Toggle's current isOn, so call it after the Toggle has changed.
        /// </summary>
        public void setSound() {
            if (Sound == SoundTypeContral.MusicSoundType) {
                Singleton<SoundData>.Instance.BgMusic = GetComponent<Toggle>().isOn;
                PlayerPrefs.SetInt("MusicSetting" + Sound, Singleton<SoundData>.Instance.BgMusic == true ? 0 : 1);
            } else {
                Singleton<SoundData>.Instance.EffectMusic = GetComponent<Toggle>().isOn;
                PlayerPrefs.SetInt("MusicSetting" + Sound, Singleton<SoundData>.Instance.EffectMusic == true ? 0 : 1);
            }
        }
    }
}
