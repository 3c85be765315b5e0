// Stand-in for UnityEngine.Terrain: flat ground at height zero.
namespace UnityEngine
{
    public sealed class Terrain : Behaviour
    {
        public float SampleHeight(Vector3 worldPosition)
        {
            return 0f;
        }
    }
}
