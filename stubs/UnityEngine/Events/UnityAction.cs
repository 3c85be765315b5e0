// Stand-in for UnityEngine.Events.UnityAction: the listener of a UnityEvent without arguments.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
