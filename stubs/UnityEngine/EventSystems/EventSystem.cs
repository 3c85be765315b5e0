// Stand-in for UnityEngine.EventSystems.EventSystem.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
    }
}
