// Stand-in for DOTween's DG.Tweening.Ease: the easings the game names, and DOTween's default.
namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InCubic,
        OutQuad
    }
}
