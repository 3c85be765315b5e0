// Stand-in for DOTween's DG.Tweening.Sequence: plays its tweens one after another.
using System.Collections.Generic;

namespace DG.Tweening
{
    public class Sequence : Tween
    {
        private readonly List<(Tween Tween, float Start)> _tweens = new List<(Tween, float)>();

        internal Sequence()
            : base(null, 0)
        {
            Ease = Ease.Linear;
        }

        public Sequence Append(Tween tween)
        {
            DOTween.Remove(tween);
            _tweens.Add((tween, Duration));
            // One loop of the tween is counted, unlike DOTween, which counts all of them, so later
            // loops are cut off.
            Duration += tween.Delay + tween.Duration;
            return this;
        }

        protected override void Apply(float progress)
        {
            var time = progress * Duration;
            foreach (var (tween, start) in _tweens)
            {
                if (time >= start + tween.Delay)
                {
                    tween.Goto(time - start - tween.Delay);
                }
            }
        }
    }
}
