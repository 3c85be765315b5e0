// Stand-in for UnityEngine.Texture2D: a blank placeholder texture.
namespace UnityEngine
{
    public class Texture2D : Texture
    {
    }
}
