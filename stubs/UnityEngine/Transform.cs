// Stand-in for UnityEngine.Transform: the parent/child tree, with stored positions, rotations and scales.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        private readonly List<Transform> _children = new List<Transform>();
        private Transform _parent;

        [SerializeField]
        private Vector3 _localPosition;

        [SerializeField]
        private Quaternion _localRotation = Quaternion.identity;

        [SerializeField]
        private Vector3 _localScale = Vector3.one;

        internal Transform()
        {
        }

        internal List<Transform> Children
        {
            get { return _children; }
        }

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value); }
        }

        public Transform root
        {
            get { return _parent == null ? this : _parent.root; }
        }

        public int childCount
        {
            get { return _children.Count; }
        }

        public Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; }
        }

        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
            set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion localRotation
        {
            get { return _localRotation; }
            set { _localRotation = value; }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 localEulerAngles
        {
            get { return _localRotation.eulerAngles; }
            set { _localRotation = Quaternion.Euler(value); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        public Vector3 lossyScale
        {
            get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            return position + rotation * Vector3.Scale(lossyScale, point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var scale = lossyScale;
            var local = Quaternion.Inverse(rotation) * (point - position);
            return new Vector3(Divide(local.x, scale.x), Divide(local.y, scale.y), Divide(local.z, scale.z));
        }

        public void Rotate(Vector3 eulers)
        {
            _localRotation = _localRotation * Quaternion.Euler(eulers);
        }

        public void Rotate(Vector3 axis, float angle)
        {
            Rotate(axis, angle, Space.Self);
        }

        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.Self)
            {
                _localRotation = _localRotation * Quaternion.AngleAxis(angle, axis);
            }
            else
            {
                rotation = Quaternion.AngleAxis(angle, axis) * rotation;
            }
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == _parent)
            {
                return;
            }
            var wasActive = gameObject.activeInHierarchy;
            var worldPosition = position;
            var worldRotation = rotation;
            var worldScale = lossyScale;
            var scene = gameObject.Scene;
            Detach();
            _parent = parent;
            if (parent == null)
            {
                gameObject.Scene = scene;
                GameObject.Roots.Add(gameObject);
            }
            else
            {
                parent._children.Add(this);
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                var parentScale = parent == null ? Vector3.one : parent.lossyScale;
                _localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
            if (wasActive != gameObject.activeInHierarchy)
            {
                gameObject.Refresh();
            }
        }

        public Transform GetChild(int index)
        {
            return _children[index];
        }

        public int GetSiblingIndex()
        {
            return Siblings().IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            var siblings = Siblings();
            siblings.Remove(this);
            siblings.Insert(Mathf.Clamp(index, 0, siblings.Count), this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        // Finds a descendant by a path of child names ("a/b/c"), active or not.
        public Transform Find(string path)
        {
            var node = this;
            foreach (var part in path.Split('/'))
            {
                node = node._children.Find(c => c.name == part);
                if (node == null)
                {
                    return null;
                }
            }
            return node;
        }

        public bool IsChildOf(Transform parent)
        {
            for (var node = this; node != null; node = node._parent)
            {
                if (node == parent)
                {
                    return true;
                }
            }
            return false;
        }

        public IEnumerator GetEnumerator()
        {
            return _children.ToArray().GetEnumerator();
        }

        // Takes this transform's place in the tree over from the one that a GameObject had before.
        internal void TakeOver(Transform old)
        {
            Attach(old.gameObject);
            _parent = old._parent;
            _children.AddRange(old._children);
            foreach (var child in _children)
            {
                child._parent = this;
            }
            if (_parent != null)
            {
                _parent._children[_parent._children.IndexOf(old)] = this;
            }
            _localPosition = old._localPosition;
            _localRotation = old._localRotation;
            _localScale = old._localScale;
        }

        internal void Detach()
        {
            if (_parent != null)
            {
                _parent._children.Remove(this);
                _parent = null;
            }
            else
            {
                GameObject.Roots.Remove(gameObject);
            }
        }

        internal override void DestroyNow()
        {
            Destroyed = true;
        }

        private List<Transform> Siblings()
        {
            if (_parent != null)
            {
                return _parent._children;
            }
            var roots = new List<Transform>();
            foreach (var root in GameObject.Roots)
            {
                roots.Add(root.transform);
            }
            return roots;
        }

        private static float Divide(float value, float by)
        {
            return by == 0f ? 0f : value / by;
        }
    }
}
