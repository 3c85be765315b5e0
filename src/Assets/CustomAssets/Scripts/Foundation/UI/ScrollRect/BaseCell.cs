using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.UI.ScrollRect
{
    /// <summary>
    /// A cell of a BaseController's list; the controller sets dataIndex to the row the cell shows
    /// and then hands it that row's data.
    /// </summary>
    public abstract class BaseCell<T> : MonoBehaviour
    {
        public int dataIndex;

        public abstract void UpdateContent(T item);

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }
    }
}
