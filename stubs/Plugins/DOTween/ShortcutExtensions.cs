// Stand-in for DOTween's DG.Tweening.ShortcutExtensions: tweens of transforms, materials and sprites.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, () => target.position, value => target.position = (Vector3)value, endValue, duration));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, () => target.localPosition, value => target.localPosition = (Vector3)value, endValue, duration));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, () => target.localPosition.y, value =>
            {
                var position = target.localPosition;
                position.y = (float)value;
                target.localPosition = position;
            }, endValue, duration));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, () => target.localScale, value => target.localScale = (Vector3)value, endValue, duration));
        }

        // Follows the points from the current position in straight lines, each segment taking an equal share of the time.
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear)
        {
            var points = new Vector3[path.Length + 1];
            path.CopyTo(points, 1);
            return DOTween.Add(new Tweener(target, () =>
            {
                points[0] = target.position;
                return 0f;
            }, value =>
            {
                // Time is split evenly by segment, so short segments are crossed more slowly,
                // whereas DOTween spreads it by length for a steady speed.
                var along = (float)value * (points.Length - 1);
                var segment = Mathf.Min((int)along, points.Length - 2);
                target.position = points[segment] + (points[segment + 1] - points[segment]) * (along - segment);
            }, 1f, duration));
        }

        // The stand-in's materials keep no colour to start from, so the colour is set to its end value.
        public static Tweener DOColor(this Material target, Color endValue, string property, float duration)
        {
            return DOTween.Add(new Tweener(target, () => endValue, value => target.SetColor(property, (Color)value), endValue, duration));
        }

        /// <summary>
        /// Returns nothing here, where DOTween returns how many tweens were paused.
        /// </summary>
        public static void DOPause(this Material target)
        {
            DOTween.Pause(target);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, () => target.color.a, value =>
            {
                var color = target.color;
                color.a = (float)value;
                target.color = color;
            }, endValue, duration));
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }
}
