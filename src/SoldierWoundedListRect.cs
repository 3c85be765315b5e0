/*
 * Builds and maintains the scrolling list of wounded armies, with one SoldierTreatRect row per
 * army id. SetData replaces the army map, and UpdateList syncs the rows to it: armies with no
 * soldiers lose their row, existing rows are updated in place, and missing rows are created by
 * coroutines spaced slightly apart in time. Each row gets the list's OnSelectedTreatSoldier, so
 * the selection listener hears from every row. OnSelectAll pushes a select-all or a clear to all
 * rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Com.Albetro.Cod.Protocol;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Res;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

public class SoldierWoundedListRect : MonoBehaviour
{

    [Tooltip("待治疗伤兵"), SerializeField]
    protected SoldierTreatRect ObjSoldierTreatRect;

    [Tooltip("伤兵列表"), SerializeField]
    protected ScrollRect RectScrollView;

    /// <summary>
    /// Rows keyed by army id; a row destroyed elsewhere compares equal to null under Unity's rules
    /// and is treated as missing.
    /// </summary>
    protected Dictionary<int, SoldierTreatRect> MapSoldierTreat;

    private Dictionary<int, ArmyInfo> _lstWoundArmys;
    public OnSelectTreatSoldier OnSelectedTreatSoldier;
    public void SetData(Dictionary<int, ArmyInfo> armyInfos, bool selectAll)
    {
        _lstWoundArmys = armyInfos;
        UpdateList(selectAll);
    }

    private void UpdateList(bool selectAll)
    {
        if (MapSoldierTreat == null)
        {
            MapSoldierTreat = new Dictionary<int, SoldierTreatRect>(_lstWoundArmys.Count);
        }
        int i = 0;
        foreach (var item in _lstWoundArmys)
        {
            // An army with no soldiers has its row destroyed and removed from the map, and it does
            // not advance the spawn counter.
            if (item.Value.Count <= 0)
            {
                if (MapSoldierTreat.ContainsKey(item.Value.ArmsId) && MapSoldierTreat[item.Value.ArmsId] != null)
                {
                    Destroy(MapSoldierTreat[item.Value.ArmsId].gameObject);
                    MapSoldierTreat.Remove(item.Value.ArmsId);
                }
                continue;
            }
            if (MapSoldierTreat.ContainsKey(item.Value.ArmsId))
            {
                var instance = MapSoldierTreat[item.Value.ArmsId];
                if (instance != null)
                {
                    instance.SetArmyInfo(item.Value);
                    instance.OnSelectedTreatSoldier = OnSelectedTreatSoldier;
                    // SetArmyInfo sets the slider range before Select, and the listener is
                    // assigned before Select so the resulting amount reaches it.
                    instance.Select(selectAll);
                }
                else
                {
                    // The stale null entry is removed so the coroutine creates a fresh row.
                    MapSoldierTreat.Remove(item.Value.ArmsId);
                    StartCoroutine(LoadArmyInfo(item.Value, i, selectAll));
                }
            }
            else
            {
                StartCoroutine(LoadArmyInfo(item.Value, i, selectAll));
            }
            i++;
        }
    }

    private IEnumerator LoadArmyInfo(ArmyInfo armyInfo, int num, bool selectAll)
    {
        // Waits 0.001 seconds for each earlier army with soldiers, reused rows included; e.g. the
        // third such army waits 0.002 seconds.
        yield return new WaitForSeconds(0.001f * num);
        SoldierTreatRect objSoldierTreatRect = null;
        bool needNew = true;
        // The map is checked again after the wait because it may have changed meanwhile; a live
        // row is updated instead of duplicated.
        if (MapSoldierTreat.ContainsKey(armyInfo.ArmsId))
        {
            objSoldierTreatRect = MapSoldierTreat[armyInfo.ArmsId];
            if (objSoldierTreatRect != null)
            {
                objSoldierTreatRect.SetArmyInfo(armyInfo);
                objSoldierTreatRect.OnSelectedTreatSoldier = OnSelectedTreatSoldier;
                objSoldierTreatRect.Select(selectAll);
                needNew = false;
            }

        }
        if (needNew)
        {
            // New rows are cloned from the template and appended after the existing children of
            // the scroll content.
            objSoldierTreatRect = Utility.AddChildAsLastSibling(ObjSoldierTreatRect, RectScrollView.content);
            objSoldierTreatRect.SetArmyInfo(armyInfo);
            objSoldierTreatRect.OnSelectedTreatSoldier = OnSelectedTreatSoldier;
            objSoldierTreatRect.Select(selectAll);
            MapSoldierTreat.Add(armyInfo.ArmsId, objSoldierTreatRect);
        }
    }

    public void OnDestroy()
    {
        // Stops pending row creations so none run after this object is gone.
        StopAllCoroutines();
    }


    private void Start()
    {
    }

    public void OnSelectAll(bool all)
    {
        foreach (var item in MapSoldierTreat)
        {
            if (item.Value != null)
            {
                item.Value.Select(all);
            }
        }
    }
}
