using UnityEngine;

namespace Assets.CustomAssets.Scripts.View.Ui.guide
{
    /// <summary>
    /// The guide's dark cover with a hole over the part of the screen that the player is to use.
    /// </summary>
    public class BlackHole : MonoBehaviour
    {
        /// <summary>
        /// Puts the hole at that position, that wide and that high; a hole off the screen shows none.
        /// </summary>
        public void SetShowPosition(int x, int y, int width, int height)
        {
            var hole = (RectTransform)transform;
            hole.anchoredPosition = new Vector2(x, y);
            hole.sizeDelta = new Vector2(width, height);
        }
    }
}
