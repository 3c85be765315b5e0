// Stand-in for UnityEngine.Time: the clock that the player loop advances; realtimeSinceStartup is the real clock.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        private static readonly Stopwatch _clock = Stopwatch.StartNew();
        private static float _levelLoadTime;

        public static float realtimeSinceStartup
        {
            get { return (float)_clock.Elapsed.TotalSeconds; }
        }

        public static float time { get; private set; }

        public static float deltaTime { get; private set; }

        internal static float unscaledTime { get; private set; }

        public static float timeScale { get; set; } = 1f;

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static int frameCount { get; private set; }

        public static float fixedTime { get; internal set; }

        public static float timeSinceLevelLoad
        {
            get { return time - _levelLoadTime; }
        }

        internal static void BeginFrame(float frameTime)
        {
            frameCount++;
            unscaledTime += frameTime;
            // deltaTime is not capped here, unlike Unity, which limits it to
            // Time.maximumDeltaTime.
            deltaTime = frameTime * timeScale;
            time += deltaTime;
        }

        internal static void LevelLoaded()
        {
            _levelLoadTime = time;
        }
    }
}
