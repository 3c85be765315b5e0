// Stand-in for UnityEngine.Events.UnityEvent: a list of listeners without arguments.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            _listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            _listeners.Remove(call);
        }

        /// <summary>
        /// No inspector-set listeners exist here; Unity's RemoveAllListeners would keep those.
        /// </summary>
        public void RemoveAllListeners()
        {
            _listeners.Clear();
        }

        public void Invoke()
        {
            foreach (var listener in _listeners.ToArray())
            {
                listener();
            }
        }
    }
}
