// Stand-in for UnityEngine.Physics: rays against the colliders' shapes; nothing moves by physics.
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        // Every layer but "Ignore Raycast", as in Unity.
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray, out hitInfo, float.MaxValue, DefaultRaycastLayers);
        }

        // The nearest hit of an active collider on one of the mask's layers.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            var found = false;
            foreach (var collider in Object.FindObjectsOfType<Collider>().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                if (collider.Hit(ray, out var distance) && distance <= maxDistance && (!found || distance < hitInfo.distance))
                {
                    hitInfo = new RaycastHit(ray.origin + ray.direction * distance, distance, collider);
                    found = true;
                }
            }
            return found;
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents)
        {
            return new Collider[0];
        }
    }
}
