// Stand-in for UnityEngine.Font: art is not loaded; this is a blank placeholder.
namespace UnityEngine
{
    public class Font : Object
    {
    }
}
