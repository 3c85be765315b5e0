// Stand-in for UnityEngine.Terrain: flat ground at height zero.
namespace UnityEngine
{
    public sealed class Terrain : Behaviour
    {
        public static Terrain activeTerrain
        {
            get { return FindObjectOfType<Terrain>(); }
        }

        public float SampleHeight(Vector3 worldPosition)
        {
            return 0f;
        }
    }
}
