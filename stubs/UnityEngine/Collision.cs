// Stand-in for UnityEngine.Collision: no physics, so no collisions happen.
namespace UnityEngine
{
    public class Collision
    {
    }
}
