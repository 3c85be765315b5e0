// Stand-in for UnityEngine.AudioListener: no sound is heard.
namespace UnityEngine
{
    public sealed class AudioListener : Behaviour
    {
    }
}
