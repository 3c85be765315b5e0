/*
 * Shows a resource amount as a slider fill and as a compact or digit-grouped number label.
 */
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Com.Albetro.Cod.Protocol;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui
{
    public class ResourceBarItem : MonoBehaviour
    {
        [SerializeField] protected Slider ValueBar;
        [SerializeField] protected Text NumTxt;
        [SerializeField] protected float StartValue;
        ResourceType _resourceType;

        public void SetMaxAndCurrentValue(long current, long max, ResourceType type)
        {
            _resourceType = type;

            ValueBar.minValue = 0;
            ValueBar.maxValue = 1;
            // Maps current/max into StartValue to 1, so zero still shows a StartValue fill. For
            // example, current 50, max 200 and StartValue 0.2 give 0.25 × 0.8 + 0.2 = 0.4.
            ValueBar.value = (float)current / (float)max * (1 - StartValue) + StartValue;
            NumTxt.text = CommonUtils.Num_K(current);
        }

        public void SetValue(int value)
        {
            NumTxt.text = CommonUtils.Num_K(value);
        }
        public void SetOriginValue(long value)
        {
            // "n0" groups digits by the current culture with no decimals; for example, 1234567
            // becomes 1,234,567 in an English culture.
            NumTxt.text = value.ToString("n0");
        }
    }

}
