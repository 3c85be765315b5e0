/*
 * Empty MonoBehaviour base that UI sound components such as ToggleSoundController derive from.
 */
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.Sound {

    public class UiSoundController : MonoBehaviour {
    }
}
