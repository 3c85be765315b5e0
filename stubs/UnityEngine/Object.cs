// Stand-in for UnityEngine.Object: names, cloning, destruction and the "destroyed equals null" rule.
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextId;
        private int _id = ++_nextId;
        private string _name = "";

        internal bool Destroyed { get; set; }

        public string name
        {
            get { return NameCore; }
            set { NameCore = value; }
        }

        internal virtual string NameCore
        {
            get { return _name; }
            set { _name = value; }
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other) || (other == null && Destroyed);
        }

        public override int GetHashCode()
        {
            return _id;
        }

        public static bool operator ==(Object x, Object y)
        {
            var xNull = ReferenceEquals(x, null) || x.Destroyed;
            var yNull = ReferenceEquals(y, null) || y.Destroyed;
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return exists != null;
        }

        public static Object Instantiate(Object original)
        {
            return Cloner.Clone(original, null, false);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Cloner.Clone(original, parent, false);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return Cloner.Clone(original, parent, instantiateInWorldSpace);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Instantiate(original, position, rotation, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return Cloner.Clone(original, parent, false, t =>
            {
                t.position = position;
                t.rotation = rotation;
            });
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, parent);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Instantiate((Object)original, parent, worldPositionStays);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation, parent);
        }

        // Unity destroys at the end of the frame; until then the object still compares as alive.
        public static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null))
            {
                PlayerLoop.DestroyLater(obj, 0f);
            }
        }

        public static void Destroy(Object obj, float t)
        {
            if (!ReferenceEquals(obj, null))
            {
                PlayerLoop.DestroyLater(obj, t);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!ReferenceEquals(obj, null))
            {
                obj.DestroyNow();
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var transform = Cloner.TransformOf(target);
            if (transform != null)
            {
                // This moves the root of any object's hierarchy to the kept scene; Unity keeps
                // only root GameObjects, or components on them, and otherwise logs a warning.
                transform.root.gameObject.Scene = SceneManagement.SceneManager.KeptScene;
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        // Active objects' components; a Behaviour only when enabled.
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return GameObject.Roots.ToList()
                .SelectMany(root => root.GetComponentsInChildren<T>(false))
                .Where(c => !(c is Behaviour behaviour) || behaviour.enabled)
                .ToArray();
        }

        // A copy of an object that is not part of a GameObject tree (an asset such as a material).
        internal Object CloneAlone()
        {
            var copy = (Object)MemberwiseClone();
            copy._id = ++_nextId;
            return copy;
        }

        internal virtual void DestroyNow()
        {
            Destroyed = true;
        }
    }
}
