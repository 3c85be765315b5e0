using System;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Components
{
    /// <summary>
    /// A tab toggle: a Toggle with a label and a red point. Each change of the toggle reaches
    /// onValueChanged with the new state and then every listener added with AddListener.
    /// </summary>
    public class CodToggle : MonoBehaviour
    {
        [SerializeField] protected Toggle Toggle;
        [SerializeField] protected Text Label;
        [SerializeField] protected GameObject RedPoint;

        public Action<bool> onValueChanged;

        private Action _listeners;
        private bool _colored;
        private Color _onColor;
        private Color _offColor;

        public bool IsOn
        {
            get { return Toggle.isOn; }
            set { Toggle.isOn = value; }
        }

        // A view that puts the Toggle on this toggle's own object leaves the field to be found here.
        protected void Awake()
        {
            if (Toggle == null)
            {
                Toggle = GetComponent<Toggle>();
            }
            Toggle.onValueChanged.AddListener(OnToggleValueChanged);
        }

        public void AddListener(Action listener)
        {
            _listeners += listener;
        }

        public void SetText(string text)
        {
            Label.text = text;
        }

        /// <summary>
        /// The label takes onColor while the toggle is on and offColor while it is off.
        /// </summary>
        public void SetTextColor(Color onColor, Color offColor)
        {
            _colored = true;
            _onColor = onColor;
            _offColor = offColor;
            Label.color = IsOn ? onColor : offColor;
        }

        public void SetRedPoint(bool show)
        {
            RedPoint.SetActive(show);
        }

        private void OnToggleValueChanged(bool isOn)
        {
            if (_colored)
            {
                Label.color = isOn ? _onColor : _offColor;
            }
            if (onValueChanged != null)
            {
                onValueChanged(isOn);
            }
            if (_listeners != null)
            {
                _listeners();
            }
        }
    }
}
