/*
 * Shows one named stat as a slider bar, with its value printed beside it.
 */
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.View.UiManager;
using Assets.CustomAssets.Scripts.View.Ui;
using Assets.CustomAssets.Scripts.Model.NetManager;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.Tip;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.UI;
using CustomAssets.Scripts.View.Ui;
using UnityEngine.UI;
using UnityEngine;

public class ParamList : MonoBehaviour
{
    [SerializeField]
    protected Slider Bar;
    [SerializeField]
    protected Text NameTxt;
    [SerializeField]
    protected Text NumTxt;

    public void SetValue(int value, int max, string name)
    {
        NameTxt.text = name;
        // The max is set before the value because Slider clamps its value to its range. With an
        // old max of 100, setting 500 first would store 100. The n0 format gives 12,345 for 12345
        // in an English culture.
        Bar.maxValue = max;
        Bar.value = value;
        NumTxt.text = value.ToString("n0");
    }
}
