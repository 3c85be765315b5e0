// Stand-in for UnityEngine.RaycastHit: where a ray met a collider.
namespace UnityEngine
{
    public struct RaycastHit
    {
        internal RaycastHit(Vector3 point, float distance, Collider collider)
        {
            this.point = point;
            this.distance = distance;
            this.collider = collider;
        }

        public Vector3 point { get; }

        public float distance { get; }

        public Collider collider { get; }

        public Transform transform
        {
            // This is always the collider's transform; Unity gives the transform of the hit
            // rigidbody when there is one.
            get { return collider == null ? null : collider.transform; }
        }
    }
}
