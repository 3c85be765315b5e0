// Stand-in for UnityEngine.UI.ScrollRect: holds its content; no scrolling happens.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField]
        [Placeholder]
        private RectTransform _content;

        [SerializeField]
        [Placeholder]
        private RectTransform _viewport;

        private readonly ScrollRectEvent _onValueChanged = new ScrollRectEvent();

        public RectTransform content
        {
            get { return _content; }
        }

        public RectTransform viewport
        {
            get { return _viewport; }
        }

        public ScrollRectEvent onValueChanged
        {
            get { return _onValueChanged; }
        }

        /// <summary>
        /// The drag handlers do nothing here; in Unity dragging moves the content and raises
        /// onValueChanged.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData)
        {
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
        }

        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }
    }
}
