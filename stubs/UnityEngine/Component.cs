// Stand-in for UnityEngine.Component: a part of a GameObject, with the GameObject's lookups forwarded.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        private GameObject _gameObject;

        public GameObject gameObject
        {
            get { return _gameObject; }
        }

        public Transform transform
        {
            get { return _gameObject.transform; }
        }

        /// <summary>
        /// Read-only in this stub, unlike Unity, where a component's tag can be set too.
        /// </summary>
        public string tag
        {
            get { return _gameObject.tag; }
        }

        internal override string NameCore
        {
            get { return _gameObject.name; }
            set { _gameObject.name = value; }
        }

        internal void Attach(GameObject owner)
        {
            _gameObject = owner;
        }

        internal virtual void Refresh()
        {
        }

        internal override void DestroyNow()
        {
            if (Destroyed)
            {
                return;
            }
            Destroyed = true;
            _gameObject.RemoveComponent(this);
        }

        public T GetComponent<T>()
        {
            return _gameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return _gameObject.GetComponent(type);
        }

        public T GetComponentInChildren<T>()
        {
            return _gameObject.GetComponentInChildren<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return _gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return _gameObject.GetComponentsInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return _gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return _gameObject.GetComponentInParent<T>();
        }
    }
}
