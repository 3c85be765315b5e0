/*
 * Two named options with no explicit values, so DefaultOpen is 0 and CloseAniNone is 1.
 */
namespace Assets.CustomAssets.Scripts.Foundation.UI
{
    public enum WindowAni
    {
        DefaultOpen,
        CloseAniNone
    }
}
