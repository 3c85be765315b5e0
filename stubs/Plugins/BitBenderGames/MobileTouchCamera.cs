// Stand-in for the Mobile Touch Camera asset's camera (BitBenderGames.MobileTouchCamera): a camera over the ground plane at height 0; a drag of its input moves it so that the ground point grabbed stays under the pointer, without the asset's momentum.
using UnityEngine;

namespace BitBenderGames
{
    public class MobileTouchCamera : MonoBehaviour
    {
        private Vector3 _grabbed;

        public bool IsAutoScrolling
        {
            get { return false; }
        }

        protected void Awake()
        {
            var input = GetComponent<TouchInputController>();
            if (input != null)
            {
                input.OnDragStart += (position, isLongTap) => _grabbed = Ground(position);
                input.OnDragUpdate += (start, current, correction) => transform.position += _grabbed - Ground(current);
            }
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

        private Vector3 Ground(Vector3 screenPoint)
        {
            return GetIntersectionPoint(GetComponent<Camera>().ScreenPointToRay(screenPoint));
        }
    }
}
