/*
 * A clickable progress bar that shows a level number, a "value/max" label and a slider, and runs
 * ClickAction when its button is pressed.
 */
using UnityEngine;
using Text = UnityEngine.UI.Text;
using UnityEngine.UI;
using System;

namespace CustomAssets.Scripts.View.Ui.HeroSelect
{
    public class PercentBar : MonoBehaviour
    {
        [SerializeField] protected Text LevelTxt;
        [SerializeField] protected Text BothTxt;
        [SerializeField] protected Slider Bar;
        [SerializeField] protected Button Btn;
        
        public Action ClickAction;

        private int _maxValue;
        private int _value;
        private int _level;

        private void Start()
        {
            Btn.onClick.AddListener(OnBtnClick);
        }

        private void OnBtnClick()
        {
            if (ClickAction!=null)
            {
                ClickAction();
            }
        }

        /// <summary>
        /// Call this before SetValue, because the label uses the stored maximum and is only redrawn
        /// by SetValue. For example, SetMax(200) and then SetValue(50) shows "50/200".
        /// </summary>
        public void SetMax(int value)
        {
            _maxValue = value;
            Bar.maxValue = _maxValue;
        }

        public void SetValue(int value)
        {
            _value = value;
            BothTxt.text = _value + "/" + _maxValue;
            Bar.value = _value;
        }

        public void SetLevel(int value)
        {
            _level = value;
            LevelTxt.text =_level.ToString();
        }

        /// <summary>
        /// Only turns the button on or off; the bar and the label are not changed.
        /// </summary>
        public void SetAble(bool value)
        {
            Btn.interactable = value;
        }

    }
}
