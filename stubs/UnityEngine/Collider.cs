// Stand-in for UnityEngine.Collider: no physics; a collider is only a component.
namespace UnityEngine
{
    public class Collider : Component
    {
    }
}
