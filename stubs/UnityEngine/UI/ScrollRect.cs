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

        [SerializeField]
        private bool _horizontal = true;

        [SerializeField]
        private bool _vertical = true;

        private ScrollRectEvent _onValueChanged = new ScrollRectEvent();

        public RectTransform content
        {
            get { return _content; }
            set { _content = value; }
        }

        public RectTransform viewport
        {
            get { return _viewport; }
            set { _viewport = value; }
        }

        public bool horizontal
        {
            get { return _horizontal; }
            set { _horizontal = value; }
        }

        public bool vertical
        {
            get { return _vertical; }
            set { _vertical = value; }
        }

        public Vector2 normalizedPosition { get; set; }

        public float horizontalNormalizedPosition
        {
            get { return normalizedPosition.x; }
            set { normalizedPosition = new Vector2(value, normalizedPosition.y); }
        }

        public float verticalNormalizedPosition
        {
            get { return normalizedPosition.y; }
            set { normalizedPosition = new Vector2(normalizedPosition.x, value); }
        }

        public ScrollRectEvent onValueChanged
        {
            get { return _onValueChanged; }
            set { _onValueChanged = value; }
        }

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
