using System;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.Common
{
    /// <summary>
    /// The timers of the scene, each under its id, and the callbacks bound to them, called once a
    /// second while the timer is kept.
    /// </summary>
    public class GlobalTimer : Singleton<GlobalTimer>
    {
        /// <summary>
        /// Keyed by id; GetTimer returns null for an id that has no timer.
        /// </summary>
        private readonly Dictionary<string, Timer> _timers = new Dictionary<string, Timer>();
        private readonly Dictionary<string, Action> _callbacks = new Dictionary<string, Action>();
        private float _sinceSecond;

        public Timer GetTimer(string guid)
        {
            Timer timer;
            _timers.TryGetValue(guid, out timer);
            return timer;
        }

        public void BindCallback(string guid, Action callback)
        {
            Action callbacks;
            _callbacks.TryGetValue(guid, out callbacks);
            // A missing id leaves callbacks null, and null plus a delegate is that delegate.
            // Binding the same callback twice makes it run twice a second.
            _callbacks[guid] = callbacks + callback;
        }

        public void UnbindCallback(string guid, Action callback)
        {
            Action callbacks;
            if (_callbacks.TryGetValue(guid, out callbacks))
            {
                // Removing the last callback leaves null under the id, which Update skips.
                _callbacks[guid] = callbacks - callback;
            }
        }

        public void UnRegister(string guid)
        {
            if (guid != null)
            {
                _timers.Remove(guid);
                _callbacks.Remove(guid);
            }
        }

        protected void Update()
        {
            _sinceSecond += Time.deltaTime;
            if (_sinceSecond < 1f)
            {
                return;
            }
            // Subtracting instead of resetting carries the rest over. A 2.5 s frame fires once and
            // keeps 1.5, so the next frame fires again.
            _sinceSecond -= 1f;
            // Iterates a copy of the keys, so a callback can UnRegister. Callbacks run only for
            // ids present in _timers.
            foreach (var guid in new List<string>(_timers.Keys))
            {
                Action callbacks;
                if (_callbacks.TryGetValue(guid, out callbacks) && callbacks != null)
                {
                    callbacks();
                }
            }
        }
    }
}
