// Stand-in for UnityEngine.UI.InputField: the terminal's "type" command sets its text and ends the edit.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [SerializeField]
        private string _text = "";

        private readonly SubmitEvent _onEndEdit = new SubmitEvent();
        private readonly OnChangeEvent _onValueChanged = new OnChangeEvent();

        public string text
        {
            get { return _text; }
            set
            {
                var input = value ?? "";
                if (input != _text)
                {
                    _text = input;
                    _onValueChanged.Invoke(input);
                }
            }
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
