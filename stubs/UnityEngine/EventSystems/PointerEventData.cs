// Stand-in for UnityEngine.EventSystems.PointerEventData: what a click from the terminal carries.
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        internal PointerEventData()
        {
        }

        public Vector2 position { get; set; }

        public Vector2 pressPosition { get; set; }
    }
}
