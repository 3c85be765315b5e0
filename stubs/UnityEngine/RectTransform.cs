// Stand-in for UnityEngine.RectTransform: a UI transform with a stored size; no layout.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        [SerializeField]
        private Vector2 _sizeDelta = new Vector2(100f, 100f);

        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        public Vector2 sizeDelta
        {
            get { return _sizeDelta; }
            set { _sizeDelta = value; }
        }

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 offsetMin { get; set; }

        public Vector2 offsetMax { get; set; }

        public Vector3 anchoredPosition3D
        {
            get { return localPosition; }
            set { localPosition = value; }
        }

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Rect rect
        {
            // This rect is built from sizeDelta alone around a centre pivot; Unity also counts the
            // pivot and the parent's size between stretched anchors.
            get { return new Rect(-_sizeDelta.x / 2f, -_sizeDelta.y / 2f, _sizeDelta.x, _sizeDelta.y); }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal)
            {
                _sizeDelta.x = size;
            }
            else
            {
                _sizeDelta.y = size;
            }
        }
    }
}
