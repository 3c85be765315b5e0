// Stand-in for DOTween's DG.Tweening.TweenSettingsExtensions: the settings the game chains onto a tween.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.Ease = ease;
            return tween;
        }

        public static T SetLoops<T>(this T tween, int loops, LoopType loopType) where T : Tween
        {
            tween.Loops = loops;
            tween.LoopType = loopType;
            return tween;
        }

        public static T SetDelay<T>(this T tween, float delay) where T : Tween
        {
            tween.Delay = delay;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.Completed = action;
            return tween;
        }
    }
}
