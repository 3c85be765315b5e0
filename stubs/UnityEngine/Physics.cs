// Stand-in for UnityEngine.Physics: there is no physics; rays hit nothing.
namespace UnityEngine
{
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default(RaycastHit);
            return false;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            return false;
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents)
        {
            return new Collider[0];
        }
    }
}
