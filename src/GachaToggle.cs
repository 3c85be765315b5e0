/*
 * A toggle tab that broadcasts its id through the static OnGaChaToggleOn action when it is
 * switched on.
 */
using System;
using Assets.CustomAssets.Scripts.Foundation.Common;
using UnityEngine;
using UnityEngine.UI;

public class GachaToggle : MonoBehaviour
{
    /// <summary>
    /// Shared by every GachaToggle, so one subscriber hears all tabs.
    /// </summary>
    public static Action<int> OnGaChaToggleOn;

    [SerializeField] protected Toggle Togg;

    [SerializeField] protected Text Txt;
    private int _id;

    protected void OnEnable()
    {
        Togg.onValueChanged.AddListener(OnToggChangeOn);
    }

    private void OnToggChangeOn(bool value)
    {
        if (value)
        {
            Utility.SafePostEvent(OnGaChaToggleOn,_id);
        }
    }

    /// <summary>
    /// Only turning on is applied; a false argument is ignored, leaving the ToggleGroup to switch
    /// other tabs off.
    /// </summary>
    public void IsOn(bool value)
    {
        if (value)
        {
            Togg.isOn = value;
        }
    }

    public void SetGroup(ToggleGroup tg)
    {
        Togg.group = tg;
    }

    public void SetId(int id)
    {
        _id = id;
    }

    public void SetText(string value)
    {
        Txt.text = value;
    }
}
