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
        private float _value;

        private readonly SliderEvent _onValueChanged = new SliderEvent();

        public float minValue
        {
            get { return _minValue; }
            set
            {
                _minValue = value;
                Set(_value);
            }
        }

        public float maxValue
        {
            get { return _maxValue; }
            set
            {
                _maxValue = value;
                Set(_value);
            }
        }

        public virtual float value
        {
            get { return _value; }
            set { Set(value); }
        }

        public SliderEvent onValueChanged
        {
            get { return _onValueChanged; }
        }

        private void Set(float input)
        {
            // With minValue above maxValue the bounds swap here, and wholeNumbers rounding is
            // absent; Unity clamps to minValue first, then maxValue.
            var clamped = Mathf.Clamp(input, Mathf.Min(_minValue, _maxValue), Mathf.Max(_minValue, _maxValue));
            if (clamped == _value)
            {
                return;
            }
            _value = clamped;
            _onValueChanged.Invoke(clamped);
        }

        public class SliderEvent : UnityEvent<float>
        {
        }
    }
}
