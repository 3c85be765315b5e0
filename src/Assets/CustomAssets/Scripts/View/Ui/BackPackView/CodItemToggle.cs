/*
 * Shows which of two "new" markers a toggle displays: when flagged new, NewMark1 while the toggle
 * is off and NewMark2 while it is on, and neither when not new.
 */
using CustomAssets.Scripts.View.Components;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.View.Ui.BackPackView
{
    public class CodItemToggle : MonoBehaviour
    {
        [SerializeField] protected CodToggle Tog;
        [SerializeField] protected GameObject NewMark1;
        [SerializeField] protected GameObject NewMark2;

        private bool _new;

        protected void Start()
        {
            // Re-applying the stored flag on each toggle change swaps the markers to match the new
            // on/off state.
            Tog.AddListener(OnChangeTog);
        }

        public void OnChangeTog()
        {
            SetNew(_new);
        }
        
        public void SetNew(bool value)
        {
            _new = value;

            if (_new)
            {
                NewMark1.SetActive(!Tog.IsOn);
                NewMark2.SetActive(Tog.IsOn);
            }
            else
            {
                NewMark1.SetActive(false);
                NewMark2.SetActive(false);
            }
        }
    }
}
