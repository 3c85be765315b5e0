// Stand-in for UnityEngine.Time: the clock that the player loop advances.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        private static readonly Stopwatch _clock = Stopwatch.StartNew();

        public static float realtimeSinceStartup
        {
            get { return (float)_clock.Elapsed.TotalSeconds; }
        }
    }
}
