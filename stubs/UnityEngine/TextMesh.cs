// Stand-in for UnityEngine.TextMesh: a 3D label's string; nothing is drawn.
namespace UnityEngine
{
    public sealed class TextMesh : Component
    {
        [SerializeField]
        private string _text = "";

        public string text
        {
            get { return _text; }
            set { _text = value; }
        }
    }
}
