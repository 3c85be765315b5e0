using System;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.Foundation.UI
{
    /// <summary>
    /// Events from views to the preview scene.
    /// </summary>
    public static class ViewEventHelper
    {
        /// <summary>
        /// Asks the preview scene to show the named model in the given image.
        /// </summary>
        public static Action<string, RawImage> CreateModelEvent;
    }
}
