/*
 * Shows one resource cost: an icon, an amount per unit, and a red highlight when the total exceeds
 * the amount available. The three SetData overloads are picked by argument type: ResourceType sets
 * the icon, int sets the per-unit amount, and long sets the available maximum.
 */
using UnityEngine;
using UnityEngine.UI;

using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;

using Com.Albetro.Cod.Protocol;

namespace CustomAssets.Scripts.View.Ui.BuildingListView
{
    /// <summary>
    /// UI_Excavate_ResRect
    /// </summary>
    public class ResRect : MonoBehaviour
    {
        [SerializeField] protected Image Img;
        [SerializeField] protected Text Txt;

        private int _current;
        private long _max;
        

        public void SetData(ResourceType rt)
        {
            Img.sprite = CODUtil.GetResIconSpriteByType(rt);
            Img.SetNativeSize();
        }

        public void SetData(int value)
        {
            _current = value;
            Txt.text = CommonUtils.Num_K(_current);
        }

        /// <summary>
        /// Must follow the int overload, because it compares against _current and wraps the text
        /// already shown. An int argument selects the other overload, so the maximum must be passed
        /// as a long.
        /// </summary>
        public void SetData(long value)
        {
            _max = value;
            if (value < _current)
            {
                Txt.text = "<color=#ff0000>" + Txt.text + "</color>";
            }
        }

        /// <summary>
        /// Scales the per-unit amount by count and recolours it against _max. With _current 500,
        /// count 3 and _max 1000, the value 1500 is shown in red.
        /// </summary>
        public void SetDrag(int count)
        {
            int value = _current*count;
            Txt.text = CommonUtils.Num_K(value);
            if (_max < value)
            {
                Txt.text = "<color=#ff0000>" + CommonUtils.Num_K(value) + "</color>";
            }
            else
            {
                Txt.text = CommonUtils.Num_K(value);
            }
        }
    }
}
