// Stand-in for UnityEngine.UI.Text: a label's string, which the terminal's screen prints.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField]
        private string _text = "";

        [SerializeField]
        private int _fontSize = 14;

        public virtual string text
        {
            get { return _text; }
            set { _text = value ?? ""; }
        }

        // No layout here: an estimate of half the font size for each character.
        public float preferredWidth
        {
            get { return _text.Length * _fontSize * 0.5f; }
        }

        public int fontSize
        {
            get { return _fontSize; }
            set { _fontSize = value; }
        }
    }
}
