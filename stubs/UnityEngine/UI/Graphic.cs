// Stand-in for UnityEngine.UI.Graphic: a UI element that would be drawn; only its values are kept.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField]
        private Color _color = Color.white;

        public virtual Color color
        {
            get { return _color; }
            set { _color = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }
}
