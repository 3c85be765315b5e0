using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.Common
{
    /// <summary>
    /// The game's log: hands each line on to Unity's.
    /// </summary>
    public static class EDebug
    {
        public static void Log(object message)
        {
            Debug.Log(message);
        }

        public static void LogWarning(object message)
        {
            Debug.LogWarning(message);
        }

        public static void LogError(object message)
        {
            Debug.LogError(message);
        }

        public static void Log(object message, bool isError)
        {
            if (isError)
            {
                LogError(message);
            }
            else
            {
                Log(message);
            }
        }
    }
}
