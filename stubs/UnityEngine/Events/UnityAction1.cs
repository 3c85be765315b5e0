// Stand-in for UnityEngine.Events.UnityAction<T0>: the listener of a UnityEvent with one argument.
namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);
}
