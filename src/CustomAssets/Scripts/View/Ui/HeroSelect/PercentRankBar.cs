/*
 * A clickable progress bar that shows a rank icon instead of a level number, a "value/max" label
 * and a slider, and runs ClickAction on click.
 */
using UnityEngine;
using UnityEngine.UI;
using Text = UnityEngine.UI.Text;
using System;
using Assets.CustomAssets.Scripts.Foundation.Res;
using Assets.CustomAssets.Scripts.Foundation.Utils;

namespace CustomAssets.Scripts.View.Ui.HeroSelect
{
    public class PercentRankBar : MonoBehaviour
{
    [SerializeField] protected Image RankImg;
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
        if (ClickAction != null)
        {
            ClickAction();
        }
    }

    /// <summary>
    /// The label is drawn only in SetValue, so set the maximum first for the text to match.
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

    /// <summary>
    /// The icon is loaded by building a name from the value, for example 3 → "rank_3", and
    /// resolving it through FileUtil to a full path.
    /// </summary>
    public void SetLevel(int value)
    {
        _level = value;
        RankImg.sprite = Assets.CustomAssets.Scripts.Foundation.Res.Assets.Load<Sprite>(FileUtil.GetFileFullPath("rank_" + value));
    }

}
}
