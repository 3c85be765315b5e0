using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.ModelView
{
    /// <summary>
    /// A view over the model view on its object, which it adds when the object has none, and
    /// refreshed each time that model view posts a data change.
    /// </summary>
    public abstract class ViewBase<T> : MonoBehaviour where T : ModelViewBase
    {
        private T _modelView;

        /// <summary>
        /// Found on first use, so that a view whose own Awake hides this one's has it too.
        /// </summary>
        public T ModelView
        {
            get
            {
                if (_modelView == null)
                {
                    Listen();
                }
                return _modelView;
            }
        }

        protected virtual void Awake()
        {
            if (_modelView == null)
            {
                Listen();
            }
            Init();
        }

        private void Listen()
        {
            _modelView = GetComponent<T>() ?? gameObject.AddComponent<T>();
            _modelView.DatasChangeEvent += OnDatasChange;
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
