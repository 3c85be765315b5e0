// Stand-in for UnityEngine.BoxCollider: a box around its center, its sides along the world's axes, unscaled and unrotated.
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

        // Where the ray enters the box, by the distances at which it crosses each pair of sides.
        internal override bool Hit(Ray ray, out float distance)
        {
            var middle = transform.position + _center;
            float near = float.MinValue, far = float.MaxValue;
            for (var axis = 0; axis < 3; axis++)
            {
                var origin = ray.origin[axis];
                var direction = ray.direction[axis];
                var low = middle[axis] - _size[axis] / 2;
                var high = middle[axis] + _size[axis] / 2;
                if (Mathf.Abs(direction) < 1e-6f)
                {
                    if (origin < low || origin > high)
                    {
                        distance = 0f;
                        return false;
                    }
                    continue;
                }
                var first = (low - origin) / direction;
                var second = (high - origin) / direction;
                near = Mathf.Max(near, Mathf.Min(first, second));
                far = Mathf.Min(far, Mathf.Max(first, second));
            }
            distance = Mathf.Max(near, 0f);
            return near <= far && far >= 0f;
        }
    }
}
