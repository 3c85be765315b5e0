// Stand-in for UnityEngine.UI.Text: a label's string, which the terminal's screen prints.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField]
        private string _text = "";

        public virtual string text
        {
            get { return _text; }
            set { _text = value ?? ""; }
        }

        // No layout here: an estimate of half a 14-point font size for each character.
        public float preferredWidth
        {
            get { return _text.Length * 7f; }
        }
    }
}
