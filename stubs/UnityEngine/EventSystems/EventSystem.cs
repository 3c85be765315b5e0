// Stand-in for UnityEngine.EventSystems.EventSystem: the terminal's clicks reach objects by their path, so no pointer is ever over a UI object.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        public bool IsPointerOverGameObject()
        {
            return false;
        }
    }
}
