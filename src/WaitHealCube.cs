/*
 * One cell of the waiting-to-heal grid, showing an army's icon and count and remembering its row
 * and column. A click posts the static WaitHealClick event with the row, column and army, but only
 * while the cell holds an army. SetData(null) hides the contents, and clicks then do nothing.
 */
using System;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Res;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Com.Albetro.Cod.Protocol;
using UnityEngine;
using UnityEngine.UI;

public class WaitHealCube : MonoBehaviour
{
    //索引位置和当前位置
    public static Action<int, int, ArmyInfo> WaitHealClick;
    [SerializeField]
    protected GameObject Box;

    [SerializeField]
    protected Image Img;
    [SerializeField]
    protected Text Count;

    [SerializeField]
    protected GameObject SelectImg;

    [SerializeField]
    protected Button Btn;
    private int _line;
    private int _index;

    private ArmyInfo _pai;

    private void Start()
    {
        Btn.onClick.AddListener(OnBtnClick);
    }

    private void OnBtnClick()
    {
        if (_pai != null)
        {
            Utility.SafePostEvent(WaitHealClick, _line, _index, _pai);
        }
    }

    public void SetIndex(int line, int index)
    {
        _line = line;
        _index = index;
    }

    public void SetData(ArmyInfo info)
    {
        _pai = info;
        // A null army hides the box and leaves the old text and icon in place underneath.
        if (info == null)
        {
            Box.SetActive(false);
        }
        else
        {
            Box.SetActive(true);
            Count.text = info.Count.ToString("n0");
            var armyGds = GdsManager.Instance.GetGds<GdsArmsData>();
            var gdsAmTbl = armyGds.GetItemById(info.ArmsId);
            // With no table row the count is shown but the previous sprite stays.
            if (gdsAmTbl == null)
            {
                return;
            }
            Img.sprite = Assets.CustomAssets.Scripts.Foundation.Res.Assets.Load<Sprite>("Ui/Soldier/Sprites/" + gdsAmTbl.Icon);
        }
    }

    public void SetSelect(bool value)
    {
        SelectImg.SetActive(value);
    }
}
