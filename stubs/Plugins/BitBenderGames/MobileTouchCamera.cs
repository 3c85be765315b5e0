// Stand-in for the Mobile Touch Camera asset's camera (BitBenderGames.MobileTouchCamera): a camera over the ground plane at height 0; nothing scrolls it but the game.
using UnityEngine;

namespace BitBenderGames
{
    public class MobileTouchCamera : MonoBehaviour
    {
        public bool IsAutoScrolling
        {
            get { return false; }
        }

        public Vector3 GetIntersectionPoint(Ray ray)
        {
            Vector3 point;
            RaycastGround(ray, out point);
            return point;
        }

        public bool RaycastGround(Ray ray, out Vector3 hitPoint)
        {
            hitPoint = Vector3.zero;
            if (ray.direction.y == 0f)
            {
                return false;
            }
            var distance = -ray.origin.y / ray.direction.y;
            hitPoint = ray.origin + ray.direction * distance;
            return distance >= 0f;
        }
    }
}
