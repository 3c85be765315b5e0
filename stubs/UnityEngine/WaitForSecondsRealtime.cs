// Stand-in for UnityEngine.WaitForSecondsRealtime: waits on the real clock.
namespace UnityEngine
{
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float _until;

        public WaitForSecondsRealtime(float time)
        {
            _until = Time.realtimeSinceStartup + time;
        }

        public override bool keepWaiting
        {
            get { return Time.realtimeSinceStartup < _until; }
        }
    }
}
