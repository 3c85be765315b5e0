// Stand-in for DOTween's DG.Tweening.DOTween: keeps the running tweens and advances them each frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> _tweens = new List<Tween>();
        private static DOTweenComponent _component;

        public static Tweener To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            return Add(new Tweener(null, () => getter(), value => setter((Vector3)value), endValue, duration));
        }

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        public static int Kill(object target, bool complete = false)
        {
            // Only tweens whose target is this object match, whereas DOTween's Kill also takes
            // tweens whose id equals it.
            var killed = _tweens.FindAll(tween => Equals(tween.Target, target));
            foreach (var tween in killed)
            {
                _tweens.Remove(tween);
                if (complete)
                {
                    tween.Goto(float.MaxValue);
                    tween.Completed?.Invoke();
                }
            }
            return killed.Count;
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            if (_component == null)
            {
                var host = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(host);
                _component = host.AddComponent<DOTweenComponent>();
            }
            _tweens.Add(tween);
            return tween;
        }

        internal static void Remove(Tween tween)
        {
            _tweens.Remove(tween);
        }

        internal static void Pause(object target)
        {
            _tweens.FindAll(tween => Equals(tween.Target, target)).ForEach(tween => tween.Playing = false);
        }

        internal static void Update(float deltaTime)
        {
            foreach (var tween in _tweens.ToArray())
            {
                if (_tweens.Contains(tween) && tween.Advance(deltaTime))
                {
                    _tweens.Remove(tween);
                    tween.Completed?.Invoke();
                }
            }
        }
    }
}
