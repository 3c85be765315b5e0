/*
 * Sound and music settings panel. Each toggle's state is stored in PlayerPrefs, where 0 means on
 * and 1 means off. The state is applied to SoundManager by pausing or resuming music and by
 * stopping or playing effects. OnEnable loads the stored flags into the toggles, and Start, which
 * Unity runs after the first OnEnable, applies them to the audio.
 */
using System;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using CustomAssets.Scripts.View.Components;
using Assets.CustomAssets.Scripts.Foundation.Sound;
using UnityEngine;
using UnityEngine.UI;
using Assets.CustomAssets.Scripts.Foundation.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.SettingView
{
    public class SettingOption : Window<SettingOptionModelView>
    {
        [SerializeField]
        protected CodToggle MusicToggle;
        [SerializeField]
        protected CodToggle SoundToggle;
        [SerializeField]
        protected CodToggle VibrationToggle;
        [SerializeField]
        protected Button BtnBack;
        private static Action<bool> bes;
        /// <summary>
        /// The lambdas discard the new value, and each click handler reads IsOn from the toggle
        /// itself.
        /// </summary>
        protected void OnEnable()
        {
            if (MusicToggle != null)
            {
                MusicToggle.onValueChanged += (isOn) =>
                {
                    MusicToggleClick();
                };
            }

            if (SoundToggle != null)
            {
                SoundToggle.onValueChanged += (isOn) =>
                {
                    SoundToggleClick();
                };
            }

            if (VibrationToggle != null)
            {
                VibrationToggle.onValueChanged += (isOn) =>
                {
                    VibrationToggleClick();
                };
            }
            if (BtnBack != null)
            {
                BtnBack.onClick.AddListener(CloseView);
            }
            UpdateView();
        }

        protected void Start()
        {
            UpdateSoundState();
            UpdateMusicState();
        }


        private void CloseView()
        {
            Close(WindowAni.CloseAniNone);
        }
       
        /// <summary>
        /// PlayerPrefs.GetInt returns 0 for a missing key, so on a first run both toggles start on.
        /// The vibration toggle is neither loaded nor saved.
        /// </summary>
        private void UpdateView()
        {
            var musicFlag = PlayerPrefs.GetInt("PlayerBGMusicFlag");
            var soundFlag = PlayerPrefs.GetInt("PlayerSoundEffectFlag");
            MusicToggle.IsOn = musicFlag == 0 ? true : false;
            SoundToggle.IsOn = soundFlag == 0 ? true : false;
        }

        private void VibrationToggleClick()
        {
            
        }

        /// <summary>
        /// Applies the new state before saving. For example, turning sound off stops all effect
        /// audio and writes 1 to PlayerSoundEffectFlag, and then Save flushes it to disk.
        /// </summary>
        private void SoundToggleClick()
        {
            UpdateSoundState();

            PlayerPrefs.SetInt("PlayerSoundEffectFlag", SoundToggle.IsOn ? 0 : 1);
            PlayerPrefs.Save();
        }

        private void UpdateSoundState()
        {
            if (SoundToggle.IsOn)
            {
                SoundManager.PlayAllEffectAudio();
            }
            else
            {
                SoundManager.StopAllEffectAudio();
            }
        }

        /// <summary>
        /// Music is paused and resumed rather than stopped, while effects are stopped and played.
        /// </summary>
        private void MusicToggleClick()
        {
            UpdateMusicState();

            PlayerPrefs.SetInt("PlayerBGMusicFlag", MusicToggle.IsOn ? 0 : 1);
            PlayerPrefs.Save();
        }

        private void UpdateMusicState()
        {
            if (MusicToggle.IsOn)
            {
                SoundManager.ResumeAllMusic();
            }
            else
            {
                SoundManager.PauseAllMusic();
            }
        }

        protected override void Refresh(object dataChangedInfos = null)
        {
            
        }
    }
}
