// Stand-in for UnityEngine.AudioSource: no sound; keeps its clip and volume, and plays for no time.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

        public bool loop { get; set; }

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = loop;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void Pause()
        {
            isPlaying = false;
        }
    }
}
