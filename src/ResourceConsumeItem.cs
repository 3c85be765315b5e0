/*
 * Holds a running amount of one resource to consume, whose type SetResourceType sets, and shows it
 * over the player's current holding; each change can skip the redraw, so several can be made
 * before the text is refreshed.
 */
using System;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.Player;
using Com.Albetro.Cod.Protocol;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One resource row of a ResourceConsumeRect: the amount to consume over the amount held, red when
/// the player holds too little.
/// </summary>
public class ResourceConsumeItem : MonoBehaviour
{
    [SerializeField] protected Text NumTxt;

    private ResourceType _resourceType;

    public long WillConsume { get; private set; }

    public long WillUse
    {
        // Capped by the live holding: 500 to consume with 300 held gives 300, less than
        // WillConsume, which ResourceConsumeRect reads as a shortfall.
        get { return Math.Min(WillConsume, Held); }
    }

    private long Held
    {
        get { return PlayerModel.PlayerData.GetAllResourceByResourceType(_resourceType); }
    }

    public void SetResourceType(ResourceType resourceType)
    {
        _resourceType = resourceType;
    }

    public void AddWillConsume(long willConsume, bool refresh)
    {
        WillConsume += willConsume;
        if (refresh)
        {
            Refresh();
        }
    }

    public void ClearWillConsume(bool refresh)
    {
        WillConsume = 0;
        if (refresh)
        {
            Refresh();
        }
    }

    private void Refresh()
    {
        var text = CommonUtils.Num_K(WillConsume) + "/" + CommonUtils.Num_K(Held);
        NumTxt.text = WillConsume > Held ? "<color=#ff0000>" + text + "</color>" : text;
    }
}
