/*
 * Item cell that adds name and description labels to ItemRect. Each SetData overload first lets
 * the base cell fill itself, then reads config. Items use GdsItem for name, description and rarity
 * colour. Outbuildings use GdsOutbuildings for name and description, skipped when no config is
 * found. Weapons use their own basic data and current quality. The item and outbuilding overloads
 * show the cell, and the weapon overload hides it.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.BackPack;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.View.UiManager;
using CustomAssets.Scripts.Foundation.VersionBranch;
using CustomAssets.Scripts.Model;
using CustomAssets.Scripts.View.Ui.BackPackView;
using Com.Albetro.Cod.Protocol;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

public class ItemRectForDetail : ItemRect
{
    [TooltipAttribute("道具详情")]
    [SerializeField] protected Text TxtDesc;
    [TooltipAttribute("道具名称")]
    [SerializeField] protected Text TxtName;
    
    public override void SetData(ProtoItem item)
    {
        base.SetData(item);
        gameObject.SetActive(true);
        var data = GdsManager.Instance.GetGds<GdsItem>().GetItemById(item.ItemId);
        InitDesc(data.Name, data.Descript);
        InitRare(data.Rare);
    }
    
    public override void SetData(OutBuildingInfo obi)
    {
        base.SetData(obi);
        gameObject.SetActive(true);
        var data = GdsManager.Instance.GetGds<GdsOutbuildings>().GetItemById(obi.ConfigId);
        if (data != null)
        {
            InitDesc(data.Name, data.Description);
        }
    }
    
    public override void SetData(WeaponInfo wi)
    {
        base.SetData(wi);
        // This overload deactivates the cell, while the item and outbuilding overloads activate
        // it.
        this.gameObject.SetActive(false);
        var data = wi.getWeaponBasic();
        if (data != null)
        {
            InitDesc(data.Name, data.Descript);
        }
        InitRare(wi.getCurrentQuality());
    }
    
    /// <summary>
    /// Both strings are language keys translated through LangUtil; either label may be unassigned,
    /// and an unassigned label is skipped.
    /// </summary>
    protected void InitDesc(string itemName, string desc)
    {
        if (TxtName != null)
        {
            TxtName.text = LangUtil.GetString(itemName);
        }
        if (TxtDesc != null)
        {
            TxtDesc.text = LangUtil.GetString(desc);
        }
    }
    
    /// <summary>
    /// Rarity only tints the name label through CODUtil.GetColorByRare, so without TxtName it has
    /// no effect.
    /// </summary>
    protected void InitRare(int rare)
    {
        if (TxtName != null)
        {
            TxtName.color = CODUtil.GetColorByRare(rare);
        }
    }
}
