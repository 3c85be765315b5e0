/*
 * Totals the cost of healing the chosen wounded soldiers and starts either an instant heal or a
 * normal heal. OnTreatGroupChange receives an army-id-to-count map, adds each army's per-soldier
 * resource costs into the inherited consumption entries, and sums the gold, time and resource-gold
 * figures that the labels show. Both buttons treat a zero gold total as nothing selected and show
 * a message instead of sending. The instant button always asks for confirmation, while the normal
 * one asks only when resources fall short.
 */
using System;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.NetManager;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Model.Tip;
using Com.Albetro.Cod.Protocol;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

public class SoldierTreatResConsumeRect : ResourceConsumeRect
{

    [Tooltip("立即治疗"), SerializeField]
    protected Button BtnTreatNow;
    [Tooltip("普通治疗"), SerializeField]
    protected Button BtnTreatNormal;
    [Tooltip("代币消耗"), SerializeField]
    protected Text TxtConsumeGold;
    [Tooltip("时间消耗"), SerializeField]
    protected Text TxtConsumeTime;

    /// <summary>
    /// Gold for healing the current group at once; both buttons also use it to test whether
    /// anything is selected.
    /// </summary>
    protected long NumConsumeGold;
    protected long NumResGold;
    /// <summary>
    /// Seconds the normal heal takes, summed over the group.
    /// </summary>
    protected long NumConsumeTime;
    /// <summary>
    /// Army id to number of soldiers to heal; on each group change it is replaced by the caller's
    /// dictionary itself.
    /// </summary>
    protected Dictionary<int, int> DicSoldierTreatGroup;

    /// <summary>
    /// Set when at least one army in the group has a positive count; it chooses between the
    /// select-wounded and no-wounded messages.
    /// </summary>
    private bool _isHasWounded = false;



    protected override void Awake()
    {
        base.Awake();
        // Starts empty so the field is not null before the first OnTreatGroupChange.
        DicSoldierTreatGroup = new Dictionary<int, int>();
    }

    protected override void Start()
    {
        base.Start();
        if (BtnTreatNow != null)
        {
            BtnTreatNow.onClick.AddListener(DoTreatNow);
        }
        if (BtnTreatNormal != null)
        {
            BtnTreatNormal.onClick.AddListener(DoTreatNormal);
        }
    }

    private void DoTreatNow()
    {
        if (NumConsumeGold <= 0)
        {
            MessageBoxUtils.ShowMessageBox(LangUtil.GetString(_isHasWounded ? "UI_Message_Text_Select_Wounded" : "UI_Message_Text_No_Wounded"));
            return;
        }

        MessageBoxUtils.ShowMessageBox(LangUtil.GetString("UI_Message_Text_Heal_Use_Gold"), () =>
        {
            // Sends the gold total with the true flag for an instant heal, along with the base
            // class's current resource plan.
            PlayerNetManager.ReqTreatSoldier(DicSoldierTreatGroup, NumConsumeGold, IsResEnough, DicWillUse, true);
        }, null, string.Empty);
    }

    private void DoTreatNormal()
    {

        if (NumConsumeGold <= 0)
        {
            MessageBoxUtils.ShowMessageBox(LangUtil.GetString(_isHasWounded ? "UI_Message_Text_Select_Wounded" : "UI_Message_Text_No_Wounded"));
            return;
        }

        var enough = IsResEnough;
        if (!enough)
        {
            // When resources fall short the player confirms first, and the request carries the
            // resource-gold total and the false flag; with enough resources the same request goes
            // out without a prompt.
            MessageBoxUtils.ShowMessageBox(LangUtil.GetString("UI_Message_Text_Heal_Use_Gold"), () =>
            {
                PlayerNetManager.ReqTreatSoldier(DicSoldierTreatGroup, NumResGold, IsResEnough, DicWillUse, false);
            }, null, string.Empty);
        }
        else
        {
            PlayerNetManager.ReqTreatSoldier(DicSoldierTreatGroup, NumResGold, IsResEnough, DicWillUse, false);
        }
    }
    public void OnTreatGroupChange(Dictionary<int, int> group)
    {
        // Totals are reset before summing, so each call reflects only the new group.
        ClearAllConsume(false);
        NumConsumeGold = 0;
        NumConsumeTime = 0;
        NumResGold = 0;
        DicSoldierTreatGroup = group;
        _isHasWounded = false;

        foreach (var item in group)
        {
            // Armies with zero or negative counts add no cost and are not counted as wounded.
            if (item.Value <= 0)
            {
                continue;
            }
            _isHasWounded = true;

            //消耗处理
            var gdsArmyData = GdsManager.Instance.GetGds<GdsArmsData>();
            var data = gdsArmyData.GetItemById(item.Key);
            // The cost text is type-and-amount pairs separated by '|', each pair split by ';';
            // e.g. "1;50|2;30" with 4 soldiers adds 200 to type 1 and 120 to type 2.
            var resources = data.HealResourcesCost.Split(new[] { '|' });
            foreach (var resource in resources)
            {
                var res = resource.Split(new[] { ';' });
                // Pairs with fewer than two parts, or whose numbers fail to parse, are skipped
                // silently by this check and the empty catch.
                if (res.Length < 2)
                    continue;
                try
                {
                    ResourceType resourceType = (ResourceType)Convert.ToInt32(res[0]);
                    long willConsume = Convert.ToInt32(res[1]);
                    UpdateConsume(resourceType, willConsume * item.Value);
                }
                catch (Exception)
                {
                }
            }


            int time;
            int resGold;
            // Adds this army's gold figure, and through the out parameters its time and
            // resource-gold figures, to the running totals.
            NumConsumeGold += ResourceManager.ConvetResAndTimeToGold(PlayerModel.PlayerData, item.Key, item.Value, 2,
                out time,
                out resGold);
            NumConsumeTime += time;
            NumResGold += resGold;
        }

        DoRefreshUi();
    }

    private void DoRefreshUi()
    {
        if (TxtConsumeGold != null)
        {
            TxtConsumeGold.text = CommonUtils.Num_K(NumConsumeGold);
        }

        if (TxtConsumeTime != null)
        {
            TxtConsumeTime.text = Utility.FormatTimeFromSeconds((int)NumConsumeTime);
        }
    }


    protected override void UpdateConsume(ResourceType resourceType, long willConsume)
    {
        // Only resource types that already have an entry in DicResConsume are updated; costs of
        // any other type are dropped.
        if (DicResConsume.ContainsKey(resourceType))
        {
            DicResConsume[resourceType].AddWillConsume(willConsume, true);
        }
    }

}
