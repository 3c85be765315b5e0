// Stand-in for UnityEngine.UI.ToggleGroup: turns the other toggles off when one turns on.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ToggleGroup : UIBehaviour
    {
        private readonly List<Toggle> _toggles = new List<Toggle>();

        [SerializeField]
        private bool _allowSwitchOff;

        public bool allowSwitchOff
        {
            get { return _allowSwitchOff; }
            set { _allowSwitchOff = value; }
        }

        public void NotifyToggleOn(Toggle toggle)
        {
            foreach (var other in _toggles.ToArray())
            {
                if (other != toggle)
                {
                    other.isOn = false;
                }
            }
        }

        public void RegisterToggle(Toggle toggle)
        {
            if (!_toggles.Contains(toggle))
            {
                _toggles.Add(toggle);
            }
        }

        public void UnregisterToggle(Toggle toggle)
        {
            _toggles.Remove(toggle);
        }

        internal bool AnyOtherOn(Toggle toggle)
        {
            return _toggles.Any(t => t != toggle && t.isOn);
        }
    }
}
