using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.TrackUtil
{
    /// <summary>
    /// Analytics events. No analytics service is reached from here: each event is written to the log.
    /// </summary>
    public static class TrackController
    {
        public static void Track(TrackCategory category, string eventName)
        {
            Debug.Log("Track " + category + ": " + eventName);
        }

        /// <summary>
        /// A step of a new player's first session.
        /// </summary>
        public static void TrackNewUser(string eventName)
        {
            Debug.Log("Track new user: " + eventName);
        }
    }
}
