/*
 * Draws a stat as three overlapping sliders that share one maximum, with NorBar holding the
 * current value. SetPlus previews a new value: it grows GreenBar for a gain, or moves the old
 * value onto RedBar and shrinks NorBar for a loss, and writes a coloured difference. SetPlus reads
 * NorBar.value, so SetValue comes first.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;


namespace CustomAssets.Scripts.View.Ui.WeaponSelectView
{
    public class EnergyBar : MonoBehaviour
    {
        [SerializeField]
        protected Text NameTxt;

        [SerializeField]
        protected Slider NorBar;

        [SerializeField]
        protected Slider GreenBar;

        [SerializeField]
        protected Slider RedBar;
        [SerializeField]
        protected Text ValueTxt;

        [SerializeField]
        protected Text PlusTxt;


        public void SetName(string notlangkey)
        {
            NameTxt.text = notlangkey;
        }
        public void SetMax(int value)
        {
            NorBar.maxValue = value;
            GreenBar.maxValue = value;
            RedBar.maxValue = value;
        }
        public void SetValue(int value)
        {
            NorBar.value = value;
            // The "n0" format groups thousands and drops decimals, so 12345 shows as "12,345" in
            // an English culture.
            ValueTxt.text = value.ToString( "n0" );
        }
        public void SetPlus(int value)
        {
            // Example with a current value of 80: a new value of 100 puts GreenBar at 100 and
            // shows "+20". A new value of 60 puts RedBar at 80 and NorBar at 60, and shows "-20".
            // An equal value takes the else branch and shows "-0".
            if((value-NorBar.value) > 0)
            {
                GreenBar.value = value;
                PlusTxt.text = "<color=#00ff00> +" + (value-NorBar.value ) + "</color>";
                 
            }
            else
            {
                RedBar.value = NorBar.value;
                NorBar.value = value;
                PlusTxt.text = "<color=#ff0000> -" + (RedBar.value -value) + "</color>";

            }
        }
    }
}
