// Stand-in for UnityEngine.Sprite: art is not loaded; this is a blank placeholder.
namespace UnityEngine
{
    public class Sprite : Object
    {
    }
}
