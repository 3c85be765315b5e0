// Stand-in for UnityEngine.UI.Dropdown: a list of options and the chosen one.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        [SerializeField]
        [Placeholder]
        private Text _captionText;

        [SerializeField]
        private int _value;

        private List<OptionData> _options = new List<OptionData>();
        private DropdownEvent _onValueChanged = new DropdownEvent();

        public int value
        {
            get { return _value; }
            set
            {
                var chosen = Mathf.Clamp(value, 0, Mathf.Max(0, _options.Count - 1));
                if (chosen != _value)
                {
                    _value = chosen;
                    _onValueChanged.Invoke(chosen);
                }
            }
        }

        public Text captionText
        {
            get { return _captionText; }
            set { _captionText = value; }
        }

        public List<OptionData> options
        {
            get { return _options; }
            set { _options = value; }
        }

        public DropdownEvent onValueChanged
        {
            get { return _onValueChanged; }
            set { _onValueChanged = value; }
        }

        public void AddOptions(List<string> options)
        {
            foreach (var option in options)
            {
                _options.Add(new OptionData(option));
            }
        }

        public void ClearOptions()
        {
            _options.Clear();
            _value = 0;
        }

        public class OptionData
        {
            public OptionData()
            {
            }

            public OptionData(string text)
            {
                this.text = text;
            }

            public string text { get; set; }
        }

        public class DropdownEvent : UnityEvent<int>
        {
        }
    }
}
