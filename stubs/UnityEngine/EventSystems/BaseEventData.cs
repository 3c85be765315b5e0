// Stand-in for UnityEngine.EventSystems.BaseEventData.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }

        public bool used { get; private set; }

        public void Use()
        {
            used = true;
        }
    }
}
