namespace Assets.CustomAssets.Scripts.Foundation.ModelView
{
    /// <summary>
    /// The model view of a window: the window manager hands it the data the window was opened with.
    /// </summary>
    public abstract class WindowModelViewBase : ModelViewBase
    {
        public virtual void SetData(object param)
        {
        }
    }
}
