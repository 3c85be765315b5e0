using System.Globalization;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.Utils
{
    public static class CommonUtils
    {
        /// <summary>
        /// The number with commas between groups of three digits: 1234567 gives "1,234,567".
        /// </summary>
        public static string Num_CMD(long num)
        {
            return num.ToString("#,0", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// An event for the game's own statistics, with one value by key; written to the log.
        /// </summary>
        public static void SendLog(string eventName, string key = null, string value = null)
        {
            Debug.Log("Log " + eventName + (key == null ? string.Empty : " " + key + "=" + value));
        }
    }
}
