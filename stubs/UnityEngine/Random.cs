// Stand-in for UnityEngine.Random.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random _random = new System.Random();

        // Unity's int range leaves out max; its float range takes it in.
        public static int Range(int min, int max)
        {
            return max <= min ? min : _random.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            return min + (float)_random.NextDouble() * (max - min);
        }
    }
}
