// Stand-in for UnityEngine.Space: which axes a rotation uses.
namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }
}
