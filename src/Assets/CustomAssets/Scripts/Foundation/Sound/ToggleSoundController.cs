/*
 * Plays a configurable UI sound effect through SoundManager each time the pointer clicks this
 * object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.CustomAssets.Scripts.Foundation.Sound {

    public class ToggleSoundController : UiSoundController, IPointerClickHandler {
        /// <summary>
        /// Must match a clip name under Resources/Audios, or SoundManager only logs a warning.
        /// </summary>
        [SerializeField]
        protected string NormalSound = "Ui_Default_NormalSound";

        public void OnPointerClick(PointerEventData eventData) {
            SoundManager.PlayAudioEffect(NormalSound);
        }
    }
}
