// Stand-in for UnityEngine.AudioClip: art is not loaded; this is a blank placeholder.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }
}
