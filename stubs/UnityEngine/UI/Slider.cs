// Stand-in for UnityEngine.UI.Slider: a value between minValue and maxValue.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [SerializeField]
        private float _minValue;

        [SerializeField]
        private float _maxValue = 1f;

        [SerializeField]
        private bool _wholeNumbers;

        [SerializeField]
        private float _value;

        private SliderEvent _onValueChanged = new SliderEvent();

        public float minValue
        {
            get { return _minValue; }
            set
            {
                _minValue = value;
                Set(_value, true);
            }
        }

        public float maxValue
        {
            get { return _maxValue; }
            set
            {
                _maxValue = value;
                Set(_value, true);
            }
        }

        public bool wholeNumbers
        {
            get { return _wholeNumbers; }
            set
            {
                _wholeNumbers = value;
                Set(_value, true);
            }
        }

        public virtual float value
        {
            get { return _value; }
            set { Set(value, true); }
        }

        public SliderEvent onValueChanged
        {
            get { return _onValueChanged; }
            set { _onValueChanged = value; }
        }

        private void Set(float input, bool notify)
        {
            var clamped = Mathf.Clamp(input, Mathf.Min(_minValue, _maxValue), Mathf.Max(_minValue, _maxValue));
            if (_wholeNumbers)
            {
                clamped = Mathf.Round(clamped);
            }
            if (clamped == _value)
            {
                return;
            }
            _value = clamped;
            if (notify)
            {
                _onValueChanged.Invoke(clamped);
            }
        }

        public class SliderEvent : UnityEvent<float>
        {
        }
    }
}
