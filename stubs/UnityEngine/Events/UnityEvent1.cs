// Stand-in for UnityEngine.Events.UnityEvent<T0>: a list of listeners with one argument.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public abstract class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            _listeners.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            _listeners.Remove(call);
        }

        /// <summary>
        /// No inspector-set listeners exist here; in Unity this call keeps those.
        /// </summary>
        public void RemoveAllListeners()
        {
            _listeners.Clear();
        }

        public void Invoke(T0 arg0)
        {
            foreach (var listener in _listeners.ToArray())
            {
                listener(arg0);
            }
        }
    }
}
