using Assets.CustomAssets.Scripts.View.Ui;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The PvP start tips' animation, which has no asset here: once the tips have shown for the
    /// animation's length, its last event calls the window's OnStartClick and the battle begins.
    /// </summary>
    public class StartTipsAnimationHost : MonoBehaviour
    {
        private const float AnimationLength = 2f;

        private float _shownFor;

        protected void Update()
        {
            var tips = FindObjectOfType<PvpStartTipsView>();
            _shownFor = tips == null ? 0 : _shownFor + Time.deltaTime;
            if (_shownFor >= AnimationLength)
            {
                _shownFor = 0;
                tips.gameObject.SendMessage("OnStartClick");
            }
        }
    }
}
