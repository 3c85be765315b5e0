// Stand-in for UnityEngine.UI.Image: keeps its sprite and fill; nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        [SerializeField]
        private Sprite _sprite;

        [SerializeField]
        private float _fillAmount = 1f;

        public Sprite sprite
        {
            get { return _sprite; }
            set { _sprite = value; }
        }

        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = Mathf.Clamp(value, 0f, 1f); }
        }

        /// <summary>
        /// An empty body in this stub; Unity resizes the rect to the sprite's size.
        /// </summary>
        public void SetNativeSize()
        {
        }
    }
}
