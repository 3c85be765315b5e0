/*
 * Lays out a fixed row of WaitHealCube cells. SetLine stamps each cell with the row number and its
 * array position, and SetData fills the cells in order from a list, hiding cells past the list's
 * end and ignoring any extra list entries.
 */
using System.Collections.Generic;
using Com.Albetro.Cod.Protocol;
using UnityEngine;
using UnityEngine.UI;

public class WaitCubeBar : MonoBehaviour
{
    [SerializeField]
    protected WaitHealCube[] Cubes;

    private void Start()
    {
    }

    public void SetLine(int line)
    {
        var count = 0;
        foreach (var item in Cubes)
        {
            item.SetIndex(line,count);
            count++;
        }
    }

    public void SetData(List<ArmyInfo> ids)
    {
        for (var i = 0; i < Cubes.Length; i++)
        {
            if (ids.Count>i)
            {
                Cubes[i].SetData(ids[i]);
                
            }
            else
            {
                Cubes[i].SetData(null);
            }
        }
    }

    public WaitHealCube GetItemByIndex(int index)
    {
        return Cubes[index];
    }
}
