// Stand-in for UnityEngine.RaycastHit: no physics, so never filled.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; }

        public Transform transform { get; }
    }
}
