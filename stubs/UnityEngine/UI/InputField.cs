// Stand-in for UnityEngine.UI.InputField: the terminal's "type" command sets its text and ends the edit.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [SerializeField]
        private string _text = "";

        [SerializeField]
        private int _characterLimit;

        private SubmitEvent _onEndEdit = new SubmitEvent();
        private OnChangeEvent _onValueChanged = new OnChangeEvent();

        public string text
        {
            get { return _text; }
            set
            {
                var input = value ?? "";
                if (_characterLimit > 0 && input.Length > _characterLimit)
                {
                    input = input.Substring(0, _characterLimit);
                }
                if (input != _text)
                {
                    _text = input;
                    _onValueChanged.Invoke(input);
                }
            }
        }

        public int characterLimit
        {
            get { return _characterLimit; }
            set { _characterLimit = value; }
        }

        public SubmitEvent onEndEdit
        {
            get { return _onEndEdit; }
            set { _onEndEdit = value; }
        }

        public OnChangeEvent onValueChanged
        {
            get { return _onValueChanged; }
            set { _onValueChanged = value; }
        }

        public class SubmitEvent : UnityEvent<string>
        {
        }

        public class OnChangeEvent : UnityEvent<string>
        {
        }
    }
}
