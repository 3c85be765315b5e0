// Stand-in for DOTween's DG.Tweening.Tween: a timed change that the player loop advances each frame.
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        private float _elapsed;
        private bool _started;

        protected Tween(object target, float duration)
        {
            Target = target;
            Duration = duration;
        }

        internal object Target { get; }

        internal float Duration { get; set; }

        internal float Delay { get; set; }

        internal Ease Ease { get; set; } = Ease.OutQuad;

        internal int Loops { get; set; } = 1;

        internal LoopType LoopType { get; set; }

        internal TweenCallback Completed { get; set; }

        internal bool Playing { get; set; } = true;

        public Tween Play()
        {
            Playing = true;
            return this;
        }

        // Moves on by the frame's seconds; true once the last loop has ended.
        internal bool Advance(float deltaTime)
        {
            if (!Playing)
            {
                return false;
            }
            _elapsed += deltaTime;
            return _elapsed >= Delay && Goto(_elapsed - Delay);
        }

        // Sets the value for that many seconds in; true when they reach past the last loop.
        internal bool Goto(float time)
        {
            if (!_started)
            {
                _started = true;
                OnStart();
            }
            var loop = Duration > 0 ? (int)(time / Duration) : int.MaxValue;
            var done = Loops >= 0 && loop >= Loops;
            float progress;
            if (done)
            {
                loop = Loops - 1;
                progress = 1;
            }
            else
            {
                progress = (time - loop * Duration) / Duration;
            }
            if (LoopType == LoopType.Yoyo && loop % 2 == 1)
            {
                progress = 1 - progress;
            }
            Apply(Evaluate(progress));
            return done;
        }

        protected virtual void OnStart()
        {
        }

        protected abstract void Apply(float progress);

        /// <summary>
        /// Eases other than Linear and InCubic fall back to OutQuad here, unlike DOTween, which has
        /// a curve for each.
        /// </summary>
        private float Evaluate(float t)
        {
            switch (Ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InCubic:
                    return t * t * t;
                default:
                    return t * (2 - t);
            }
        }
    }
}
