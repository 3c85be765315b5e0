// Stand-in for UnityEngine.UI.ToggleGroup: turns the other toggles off when one turns on, and keeps one on.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ToggleGroup : UIBehaviour
    {
        private readonly List<Toggle> _toggles = new List<Toggle>();

        /// <summary>
        /// No membership check here; Unity throws ArgumentException for a toggle outside the group.
        /// </summary>
        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (var other in _toggles.ToArray())
            {
                if (other != toggle)
                {
                    other.isOn = false;
                }
            }
        }

        internal void RegisterToggle(Toggle toggle)
        {
            if (!_toggles.Contains(toggle))
            {
                _toggles.Add(toggle);
            }
        }

        internal void UnregisterToggle(Toggle toggle)
        {
            _toggles.Remove(toggle);
        }

        internal bool AnyOtherOn(Toggle toggle)
        {
            return _toggles.Any(t => t != toggle && t.isOn);
        }
    }
}
