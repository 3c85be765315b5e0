/*
 * Static helpers that format numbers and Unix-second timestamps as invariant-culture strings, map
 * the running platform to a short name, and write log lines to the Unity console. AddUserLog,
 * SendUserLog and SendLog share the static UserLogs buffer and UserId: steps pile up in the buffer
 * until SendUserLog joins them into one line through SendLog and empties it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.Utils
{
    public static class CommonUtils
    {
        /// <summary>
        /// Grows with every AddUserLog call and is emptied only by SendUserLog.
        /// </summary>
        private static readonly List<string> UserLogs = new List<string>();

        /// <summary>
        /// Printed in every SendLog line; it stays 0 until assigned.
        /// </summary>
        public static long UserId;

        /// <summary>
        /// The number with commas between groups of three digits: 1234567 gives "1,234,567".
        /// </summary>
        public static string Num_CMD(long num)
        {
            return num.ToString("#,0", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Large numbers shortened: 1234 gives "1.2K", 2500000 gives "2.5M"; below 1000 as they are.
        /// </summary>
        public static string Num_K(long num)
        {
            if (num >= 1000000)
            {
                return (num / 1000000f).ToString("0.#", CultureInfo.InvariantCulture) + "M";
            }
            // Example: 1234 gives 1.234, which "0.#" rounds to "1.2K". Negative numbers meet
            // neither test and print whole, so -5000 gives "-5000".
            if (num >= 1000)
            {
                return (num / 1000f).ToString("0.#", CultureInfo.InvariantCulture) + "K";
            }
            return num.ToString(CultureInfo.InvariantCulture);
        }

        public static string Num_K(double num)
        {
            // The cast drops the fraction toward zero, so 999.9 becomes 999 and prints
            // unshortened.
            return Num_K((long)num);
        }

        public static string SecondToString(int seconds)
        {
            // Example: 3725 gives "01:02:05". Hours never wrap at 24, so 90000 gives "25:00:00".
            return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
        }

        public static string ConvertTimeToHHmmss(long seconds)
        {
            return SecondToString((int)seconds);
        }

        public static string TimeFormatYYYY_M_D_H_M(long seconds)
        {
            return ToLocalTime(seconds).ToString("yyyy-M-d H:mm", CultureInfo.InvariantCulture);
        }

        public static string TimeFormat_M_D_H_M(long seconds)
        {
            return ToLocalTime(seconds).ToString("M-d H:mm", CultureInfo.InvariantCulture);
        }

        public static string TimeFormatFull(long seconds)
        {
            return ToLocalTime(seconds).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        private static DateTime ToLocalTime(long seconds)
        {
            // LocalDateTime uses the device's time zone, so the same seconds print differently on
            // devices in different zones.
            return DateTimeOffset.FromUnixTimeSeconds(seconds).LocalDateTime;
        }

        public static string Platform()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    return "android";
                case RuntimePlatform.IPhonePlayer:
                    return "ios";
                default:
                    // Every other platform, desktop players included, reports "editor".
                    return "editor";
            }
        }

        /// <summary>
        /// Keeps a step of the player's way through the game until SendUserLog sends them all.
        /// </summary>
        public static void AddUserLog(string category, string action)
        {
            UserLogs.Add(category + ":" + action);
        }

        public static void SendUserLog()
        {
            // Steps are joined by commas in the order they were added; with none, the value is an
            // empty string.
            SendLog("user_log", "steps", string.Join(",", UserLogs));
            UserLogs.Clear();
        }

        public static void SendLog(string eventName, string key = null, string value = null)
        {
            // Example: UserId 42 with key "steps" and value "a:b" prints "log user_log user 42
            // steps=a:b"; a null key leaves off the whole pair.
            Debug.Log(string.Format("log {0} user {1}{2}", eventName, UserId, key == null ? string.Empty : " " + key + "=" + value));
        }
    }
}
