// Stand-in for UnityEngine.EventSystems.PointerEventData: what a click from the terminal carries.
namespace UnityEngine.EventSystems
{
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem)
            : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }

        public Vector2 pressPosition { get; set; }

        public Vector2 delta { get; set; }

        public GameObject pointerPress { get; set; }
    }
}
