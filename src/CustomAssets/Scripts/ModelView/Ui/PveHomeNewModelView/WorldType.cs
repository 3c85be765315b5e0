/*
 * Two locations: InCity is 0 and the default, InWorld is 1.
 */
namespace CustomAssets.Scripts.ModelView.Ui.PveHomeNewModelView
{
    public enum WorldType
    {
        InCity,
        InWorld
    }
}
