/*
 * Fills one reward entry: an icon sprite looked up by name and resized to its native size, a name,
 * and a count formatted by CommonUtils.Num_K.
 */
using Assets.CustomAssets.Scripts.Foundation.Utils;

using UnityEngine;
using UnityEngine.UI;
using Assets.CustomAssets.Scripts.Model;

namespace CustomAssets.Scripts.View.Ui.BuildingListView
{
    public class UpgradeBoxRewardRect : MonoBehaviour
    {
        [SerializeField] protected Image Icon;
        [SerializeField] protected Text NameTxt;
        [SerializeField] protected Text NumTxt;
        public void SetIcon(string iconName)
        {
            Icon.sprite = CODUtil.GetSpriteByName(iconName);
            // Resizes the image to the new sprite's own pixel size.
            Icon.SetNativeSize();
        }

        public void SetName(string na)
        {
            NameTxt.text = na;
        }

        public void SetNum(int value)
        {
            NumTxt.text = CommonUtils.Num_K(value);
        }
    }
}
