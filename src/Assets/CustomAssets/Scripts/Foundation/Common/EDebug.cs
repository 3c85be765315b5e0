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

        /// <summary>
        /// The flag asks for the line to be reported too; here every line only goes to the log.
        /// </summary>
        public static void Log(object message, bool report)
        {
            Debug.Log(message);
        }
    }
}
