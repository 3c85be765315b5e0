// Stand-in for UnityEngine.MeshFilter: no meshes.
namespace UnityEngine
{
    public class MeshFilter : Component
    {
    }
}
