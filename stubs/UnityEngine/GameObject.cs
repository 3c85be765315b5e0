// Stand-in for UnityEngine.GameObject: a named node holding components, active or not, in the scene or in an asset.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> Roots = new List<GameObject>();

        private readonly List<Component> _components = new List<Component>();
        private bool _activeSelf = true;
        private LoadedScene _scene;

        public GameObject()
            : this("New Game Object")
        {
        }

        public GameObject(string name)
            : this(name, false)
        {
        }

        internal GameObject(string name, bool isAsset)
        {
            this.name = name;
            IsAsset = isAsset;
            _components.Add(new Transform());
            _components[0].Attach(this);
            if (!isAsset)
            {
                _scene = SceneManager.CreationScene;
                Roots.Add(this);
            }
        }

        // An asset (a loaded prefab) lives outside the scene: it is never active and gets no messages.
        internal bool IsAsset { get; set; }

        // The scene of the root object of this object's tree.
        internal LoadedScene Scene
        {
            get { return transform.root.gameObject._scene; }
            set { _scene = value; }
        }

        internal IReadOnlyList<Component> Components
        {
            get { return _components; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Transform transform
        {
            get { return (Transform)_components[0]; }
        }

        /// <summary>
        /// Any string is accepted in this stub, unlike Unity, which throws for a tag not defined in
        /// the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public int layer { get; set; }

        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get { return ActiveInTree && !transform.root.gameObject.IsAsset; }
        }

        internal bool ActiveInTree
        {
            get
            {
                var parent = transform.parent;
                return _activeSelf && (parent == null || parent.gameObject.ActiveInTree);
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            var wasActive = activeInHierarchy;
            _activeSelf = value;
            if (wasActive != activeInHierarchy)
            {
                Refresh();
            }
        }

        internal void SetActiveQuietly(bool value)
        {
            _activeSelf = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            var component = AddQuietly(componentType);
            Refresh();
            return component;
        }

        // Adds a component without giving it its first messages; the caller refreshes the object later.
        internal Component AddQuietly(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(transform is RectTransform))
                {
                    var rect = new RectTransform();
                    rect.TakeOver(transform);
                    _components[0] = rect;
                }
                return transform;
            }
            var component = (Component)Activator.CreateInstance(componentType, true);
            component.Attach(this);
            _components.Add(component);
            return component;
        }

        internal void RemoveComponent(Component component)
        {
            _components.Remove(component);
        }

        // Brings each component's awake/enabled state in line with activeInHierarchy, then the children's.
        internal void Refresh()
        {
            foreach (var component in _components.ToArray())
            {
                component.Refresh();
            }
            foreach (var child in transform.Children.ToArray())
            {
                child.gameObject.Refresh();
            }
        }

        public T GetComponent<T>()
        {
            return _components.OfType<T>().FirstOrDefault();
        }

        public Component GetComponent(Type type)
        {
            return _components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T[] GetComponents<T>()
        {
            return _components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            Collect(includeInactive, c => { if (c is T t) found.Add(t); });
            return found.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (var node = transform; node != null; node = node.parent)
            {
                var found = node.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        private void Collect(bool includeInactive, Action<Component> take)
        {
            if (!includeInactive && !ActiveInTree)
            {
                return;
            }
            foreach (var component in _components)
            {
                take(component);
            }
            foreach (var child in transform.Children)
            {
                child.gameObject.Collect(includeInactive, take);
            }
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            var received = false;
            foreach (var behaviour in _components.OfType<MonoBehaviour>().ToArray())
            {
                received |= Messages.Send(behaviour, methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
            }
        }

        public static GameObject Find(string name)
        {
            var path = name.TrimStart('/').Split('/');
            foreach (var root in Roots.ToList())
            {
                var found = path.Length == 1 ? FindByName(root.transform, path[0]) : FindByPath(root, path);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static GameObject FindByPath(GameObject root, string[] path)
        {
            if (root.name != path[0] || !root.activeInHierarchy)
            {
                return null;
            }
            var found = root.transform.Find(string.Join("/", path.Skip(1)));
            return found != null && found.gameObject.activeInHierarchy ? found.gameObject : null;
        }

        private static GameObject FindByName(Transform node, string name)
        {
            if (!node.gameObject.activeInHierarchy)
            {
                return null;
            }
            if (node.name == name)
            {
                return node.gameObject;
            }
            foreach (var child in node.Children)
            {
                var found = FindByName(child, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        internal override void DestroyNow()
        {
            if (Destroyed)
            {
                return;
            }
            // As in Unity, the whole tree gets OnDisable while its objects still exist, then is destroyed, the object's
            // own components before its children.
            SetActive(false);
            foreach (var component in _components.ToArray().Reverse())
            {
                component.DestroyNow();
            }
            foreach (var child in transform.Children.ToArray())
            {
                child.gameObject.DestroyNow();
            }
            transform.Detach();
            Roots.Remove(this);
            Destroyed = true;
        }
    }
}
