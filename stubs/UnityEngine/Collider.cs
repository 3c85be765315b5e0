// Stand-in for UnityEngine.Collider: a shape that rays can hit; there is no other physics.
namespace UnityEngine
{
    public class Collider : Component
    {
        // The distance along the ray to where it enters the shape; a plain collider has no shape.
        internal virtual bool Hit(Ray ray, out float distance)
        {
            distance = 0f;
            return false;
        }
    }
}
