namespace Assets.CustomAssets.Scripts.Foundation.ModelView
{
    /// <summary>
    /// A view of which the scene holds one: Instance from its Awake on. ShowView runs each time it
    /// is enabled and HideView each time it is disabled.
    /// </summary>
    public abstract class ShowableViewSingletonBase<T> : ViewBase<T> where T : ModelViewBase
    {
        protected static ShowableViewSingletonBase<T> Instance { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            Instance = this;
        }

        protected virtual void OnEnable()
        {
            ShowView();
        }

        protected virtual void OnDisable()
        {
            HideView();
        }

        protected virtual void ShowView()
        {
        }

        protected virtual void HideView()
        {
        }
    }
}
