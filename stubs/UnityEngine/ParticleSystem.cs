// Stand-in for UnityEngine.ParticleSystem: no particles; it never plays.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool isPlaying
        {
            get { return false; }
        }

        public void Stop()
        {
        }

        public void Stop(bool withChildren)
        {
        }
    }
}
