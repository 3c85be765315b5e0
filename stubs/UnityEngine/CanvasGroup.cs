// Stand-in for UnityEngine.CanvasGroup: keeps its alpha; nothing is drawn.
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField]
        private float _alpha = 1f;

        public float alpha
        {
            get { return _alpha; }
            set { _alpha = Mathf.Clamp(value, 0f, 1f); }
        }
    }
}
