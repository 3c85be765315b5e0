using System;

namespace Assets.CustomAssets.Scripts.Foundation.Utils
{
    /// <summary>
    /// Updates of the game's downloadable resources.
    /// </summary>
    public static class ResourceUpdate
    {
        /// <summary>
        /// Bytes done and bytes in all while an update downloads.
        /// </summary>
        public static Action<long, long> OnResUpdateProgress;
    }
}
