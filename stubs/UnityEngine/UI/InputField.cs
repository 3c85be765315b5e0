// Stand-in for UnityEngine.UI.InputField: the terminal's "type" command sets its text and ends the edit; its text component shows the text.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [SerializeField]
        private string _text = "";

        [SerializeField]
        private Text _textComponent;

        private readonly SubmitEvent _onEndEdit = new SubmitEvent();
        private readonly OnChangeEvent _onValueChanged = new OnChangeEvent();

        public string text
        {
            get { return _text; }
            set
            {
                // Unlike Unity's setter, no character limit, content-type validation or
                // single-line newline stripping applies here.
                var input = value ?? "";
                if (input != _text)
                {
                    _text = input;
                    if (_textComponent != null)
                    {
                        _textComponent.text = input;
                    }
                    _onValueChanged.Invoke(input);
                }
            }
        }

        public Text textComponent
        {
            get { return _textComponent; }
            set { _textComponent = value; }
        }

        public SubmitEvent onEndEdit
        {
            get { return _onEndEdit; }
        }

        public OnChangeEvent onValueChanged
        {
            get { return _onValueChanged; }
        }

        public class SubmitEvent : UnityEvent<string>
        {
        }

        public class OnChangeEvent : UnityEvent<string>
        {
        }
    }
}
