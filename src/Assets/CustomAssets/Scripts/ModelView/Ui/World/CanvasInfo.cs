using Assets.CustomAssets.Scripts.Foundation.Common;

namespace Assets.CustomAssets.Scripts.ModelView.Ui.World
{
    /// <summary>
    /// The UI canvas, under which the screens' fixed controls (the home button, ...) sit.
    /// </summary>
    public class CanvasInfo : Singleton<CanvasInfo>
    {
    }
}
