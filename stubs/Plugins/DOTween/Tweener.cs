// Stand-in for DOTween's DG.Tweening.Tweener: moves one value from its start to an end value.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public class Tweener : Tween
    {
        private readonly Func<object> _getter;
        private readonly Action<object> _setter;
        private readonly object _endValue;
        private object _startValue;

        internal Tweener(object target, Func<object> getter, Action<object> setter, object endValue, float duration)
            : base(target, duration)
        {
            _getter = getter;
            _setter = setter;
            _endValue = endValue;
        }

        /// <summary>
        /// The elapsed time is kept, so a running tween goes on from where it was, while DOTween
        /// rewinds it to its start.
        /// </summary>
        public Tweener ChangeStartValue(object newStartValue, float newDuration = -1)
        {
            _startValue = newStartValue;
            if (newDuration > 0)
            {
                Duration = newDuration;
            }
            return this;
        }

        protected override void OnStart()
        {
            if (_startValue == null)
            {
                _startValue = _getter();
            }
        }

        protected override void Apply(float progress)
        {
            _setter(Lerp(_startValue, _endValue, progress));
        }

        private static object Lerp(object from, object to, float t)
        {
            switch (to)
            {
                case float end:
                    return (float)from + (end - (float)from) * t;
                case Vector3 end:
                    return (Vector3)from + (end - (Vector3)from) * t;
                case Color end:
                    var start = (Color)from;
                    return new Color(start.r + (end.r - start.r) * t, start.g + (end.g - start.g) * t,
                        start.b + (end.b - start.b) * t, start.a + (end.a - start.a) * t);
                case string end:
                    return end.Substring(0, (int)(end.Length * t));
                default:
                    return to;
            }
        }
    }
}
