// Stand-in for UnityEngine.BoxCollider: keeps its size and center.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        [SerializeField]
        private Vector3 _center;

        [SerializeField]
        private Vector3 _size = Vector3.one;

        public Vector3 center
        {
            get { return _center; }
            set { _center = value; }
        }

        public Vector3 size
        {
            get { return _size; }
            set { _size = value; }
        }
    }
}
