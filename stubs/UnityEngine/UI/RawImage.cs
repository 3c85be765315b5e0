// Stand-in for UnityEngine.UI.RawImage: keeps its texture; nothing is drawn.
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
        [SerializeField]
        private Texture _texture;

        public Texture texture
        {
            get { return _texture; }
            set { _texture = value; }
        }

        public void SetNativeSize()
        {
        }
    }
}
