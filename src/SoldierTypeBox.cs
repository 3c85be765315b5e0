/*
 * Section for one arms type. It titles the section, adds one SoldierCard clone for each game-data
 * arms entry of that type, then sizes the card box and itself from the card count. It reports the
 * new height through UpdateHeight so a parent can lay out again.
 */
using System;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using CustomAssets.Scripts.View.Ui.SoldierProduction;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

public class SoldierTypeBox : MonoBehaviour
{
    [SerializeField] protected Text SoldierTitle;
    [SerializeField] protected SoldierCard Soldier;
    [SerializeField] protected RectTransform SolBox;

    /// <summary>
    /// Invoked after resizing, when it is set.
    /// </summary>
    public Action UpdateHeight;
    /// <summary>
    /// The 81 is the header height that the layout below adds and subtracts.
    /// </summary>
    public int MyHeight = 81;

    public void SetShowType(ArmsType ty)
    {
        switch (ty)
        {
            case ArmsType.Soldier:
                SoldierTitle.text = LangUtil.GetString("IDS_Name_ArmyType_Soldier");
                break;
            case ArmsType.Tank:
                SoldierTitle.text = LangUtil.GetString("IDS_Name_ArmyType_Tank");
                break;
            case ArmsType.Machine:
                SoldierTitle.text = LangUtil.GetString("IDS_Name_ArmyType_Mecha");
                break;
            case ArmsType.Plane:
                SoldierTitle.text = LangUtil.GetString("IDS_Name_ArmyType_Plane");
                break;
        }

        var allarms = GdsManager.Instance.GetGds<GdsArmsData>().GetAllItem();
        var showlist = new List<ArmsData>();
        foreach (var pair in allarms)
        {
            // Game data stores the type as an int, so the enum is cast for the comparison.
            if (pair.Value.Type != (int)ty)
            {
                continue;
            }

            showlist.Add(pair.Value);
        }

        // Cards are appended to whatever SolBox already holds; nothing is removed first.
        foreach (var armsData in showlist)
        {
            var s = Soldier.AddChildAsLastSibling(SolBox);
            s.SetArmsData(armsData);
        }

        var y = showlist.Count > 0 ? 1 : 0;
        // Integer division: 7 entries gives 81 + 408 * (1 + 1) = 897, 5 entries also gives 897,
        // and 0 entries gives 81.
        MyHeight = 81 + 408 * (y + showlist.Count / 5);
        // The card box gets the height below the header, and the section root gets MyHeight minus
        // 30.
        SolBox.sizeDelta = new Vector2(SolBox.sizeDelta.x, MyHeight - 81);
        GetComponent<RectTransform>().sizeDelta = new Vector2(GetComponent<RectTransform>().sizeDelta.x, MyHeight - 30);

        if (UpdateHeight != null)
            UpdateHeight();
    }
}
