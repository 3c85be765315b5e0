using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.ModelView
{
    /// <summary>
    /// A view over the model view on its object, which it adds when the object has none, and
    /// refreshed each time that model view posts a data change.
    /// </summary>
    public abstract class ViewBase<T> : MonoBehaviour where T : ModelViewBase
    {
        public T ModelView { get; private set; }

        protected virtual void Awake()
        {
            ModelView = GetComponent<T>() ?? gameObject.AddComponent<T>();
            ModelView.DatasChangeEvent += OnDatasChange;
            Init();
        }

        protected virtual void Init()
        {
        }

        protected virtual void OnDestroy()
        {
            ModelView.DatasChangeEvent -= OnDatasChange;
        }

        protected abstract void Refresh(object dataChangedInfos = null);

        private void OnDatasChange()
        {
            Refresh();
        }
    }
}
