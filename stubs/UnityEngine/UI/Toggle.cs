// Stand-in for UnityEngine.UI.Toggle: a click flips isOn; a group keeps one toggle on.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler
    {
        [SerializeField]
        private bool _isOn;

        [SerializeField]
        private ToggleGroup _group;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return _isOn; }
            set { Set(value); }
        }

        public ToggleGroup group
        {
            get { return _group; }
            set
            {
                _group?.UnregisterToggle(this);
                _group = value;
                // Unity also calls NotifyToggleOn here when this toggle is on; this stub does not.
                if (value != null && IsActive())
                {
                    value.RegisterToggle(this);
                }
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable())
            {
                isOn = !isOn;
            }
        }

        protected override void OnEnable()
        {
            _group?.RegisterToggle(this);
        }

        protected override void OnDisable()
        {
            _group?.UnregisterToggle(this);
        }

        private void Set(bool value)
        {
            if (_isOn == value)
            {
                return;
            }
            // Unity, by default, keeps the toggle on yet still raises onValueChanged; this stub
            // raises nothing.
            if (!value && _group != null && IsActive() && !_group.AnyOtherOn(this))
            {
                return;
            }
            _isOn = value;
            if (value && _group != null && IsActive())
            {
                _group.NotifyToggleOn(this);
            }
            onValueChanged.Invoke(value);
        }

        public class ToggleEvent : UnityEvent<bool>
        {
        }
    }
}
