// Stand-in for UnityEngine.UI.Button: a click invokes onClick.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Button : Selectable, IPointerClickHandler
    {
        private readonly ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return _onClick; }
        }

        /// <summary>
        /// Unity answers only the left button; here any button clicks.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable())
            {
                _onClick.Invoke();
            }
        }

        public class ButtonClickedEvent : UnityEvent
        {
        }
    }
}
