// Stand-in for DOTween's DG.Tweening.ShortcutExtensions46: tweens of UI components.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions46
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, () => target.alpha, value => target.alpha = (float)value, endValue, duration));
        }

        public static Tweener DOValue(this Slider target, float endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, () => target.value, value => target.value = (float)value, endValue, duration));
        }

        // Types the text in, from empty to the whole string.
        public static Tweener DOText(this Text target, string endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, () => string.Empty, value => target.text = (string)value, endValue, duration));
        }
    }
}
