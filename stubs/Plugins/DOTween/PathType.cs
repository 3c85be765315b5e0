// Stand-in for DOTween's DG.Tweening.PathType: every path is followed through its points in straight lines.
namespace DG.Tweening
{
    public enum PathType
    {
        Linear,
        CatmullRom
    }
}
