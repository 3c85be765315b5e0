using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.Foundation.UI
{
    /// <summary>
    /// Effects on UI elements: an image greyed out, as a disabled button shows.
    /// </summary>
    public static class UiEffectTool
    {
        public static void SetImageGray(this Image image, bool gray)
        {
            image.color = gray ? Color.gray : Color.white;
        }
    }
}
