using System.Collections.Generic;
using Com.Albetro.Cod.Protocol;
using UnityEngine;

/// <summary>
/// Cost panel with one row per resource: what a choice will consume of each against what the
/// player holds; the gold for any shortfall is the subclass's part.
/// </summary>
public abstract class ResourceConsumeRect : MonoBehaviour
{
    [SerializeField] protected ResourceConsumeItem CanItem;
    [SerializeField] protected ResourceConsumeItem SteelItem;
    [SerializeField] protected ResourceConsumeItem OilItem;

    protected Dictionary<ResourceType, ResourceConsumeItem> DicResConsume;

    protected bool IsResEnough
    {
        get
        {
            foreach (var item in DicResConsume.Values)
            {
                if (item.WillUse < item.WillConsume)
                {
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// The amount of each resource that is spent: all of it, or what the player holds when short.
    /// </summary>
    protected Dictionary<ResourceType, long> DicWillUse
    {
        get
        {
            var willUse = new Dictionary<ResourceType, long>();
            foreach (var pair in DicResConsume)
            {
                willUse.Add(pair.Key, pair.Value.WillUse);
            }
            return willUse;
        }
    }

    protected virtual void Awake()
    {
        DicResConsume = new Dictionary<ResourceType, ResourceConsumeItem>
        {
            { ResourceType.Can, CanItem },
            { ResourceType.Steel, SteelItem },
            { ResourceType.Oil, OilItem }
        };
        foreach (var pair in DicResConsume)
        {
            pair.Value.SetResourceType(pair.Key);
        }
    }

    protected virtual void Start()
    {
    }

    protected void ClearAllConsume(bool refresh)
    {
        foreach (var item in DicResConsume.Values)
        {
            item.ClearWillConsume(refresh);
        }
    }

    protected abstract void UpdateConsume(ResourceType resourceType, long willConsume);
}
