// Stand-in for UnityEngine.Texture: art is not loaded; this is a blank placeholder.
namespace UnityEngine
{
    public class Texture : Object
    {
    }
}
