/*
 * Category passed to TrackController.Track; its name appears in the logged line.
 */
namespace Assets.CustomAssets.Scripts.Foundation.TrackUtil
{
    public enum TrackCategory
    {
        NORMAL = 0,
        LOADING_ITEM = 1
    }
}
