// Stand-in for UnityEngine.WaitForSeconds: resumes a coroutine once that much game time has passed.
namespace UnityEngine
{
    public sealed class WaitForSeconds : YieldInstruction
    {
        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }

        internal float Seconds { get; }
    }
}
