/*
 * Drives one row of the wounded-soldier list: a slider picks how many of one army's soldiers to
 * act on, plus and minus buttons step it by one, and a dismiss button asks for confirmation before
 * sending a dismissal request for the picked amount. SetArmyInfo must run before Start, because
 * Start reads the stored army to fill in the name and icon. Every slider change, whether from the
 * buttons, dragging or Select, goes through OnChangeBarNum, which reports the army and amount to
 * the listener and refreshes the count labels.
 */
using System;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Res;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.NetManager;
using Assets.CustomAssets.Scripts.Model.Tip;
using Com.Albetro.Cod.Protocol;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

public class SoldierTreatRect : MonoBehaviour
{

    [Tooltip("进度条"), SerializeField]
    protected Slider BarNum;
    [Tooltip("增加数量"), SerializeField]
    protected Button BtnAddNum;
    [Tooltip("减少数量"), SerializeField]
    protected Button BtnSubNum;
    [Tooltip("遣散士兵"), SerializeField]
    protected Button BtnSendAway;
    [Tooltip("士兵名称"), SerializeField]
    protected Text TxtName;
    [Tooltip("士兵当前数量"), SerializeField]
    protected Text TxtNumCur;
    [Tooltip("士兵总数量"), SerializeField]
    protected Text TxtNumAll;
    [Tooltip("士兵Icon"), SerializeField]
    protected Image ImgIcon;

    /// <summary>
    /// Invoked with the army and the whole-number slider amount on each change; it may be left
    /// null.
    /// </summary>
    public OnSelectTreatSoldier OnSelectedTreatSoldier;

    private ArmyInfo _dataArmyInfo;


    public void SetArmyInfo(ArmyInfo armyInfo)
    {
        _dataArmyInfo = armyInfo;
        if (BarNum != null)
        {
            BarNum.minValue = 0;
            // The range runs from 0 to the army's count, and Unity's Slider clamps out-of-range
            // values, so the buttons and Select stay inside it.
            BarNum.maxValue = _dataArmyInfo.Count;
        }
    }

    public void Select(bool all)
    {
        BarNum.value = all ? _dataArmyInfo.Count : 0;
        // Called directly because setting the slider to its current value raises no change event,
        // so the listener and labels are still updated.
        OnChangeBarNum(BarNum.value);
    }

    private void Start()
    {
        BarNum.onValueChanged.AddListener(OnChangeBarNum);

        BtnSubNum.onClick.AddListener(() =>
        {
            // The new value fires onValueChanged, which runs OnChangeBarNum; at 0 the slider
            // clamps and dismissal stays disabled.
            BarNum.value--;
            BtnSendAway.interactable = BarNum.value > 0;
        });

        BtnAddNum.onClick.AddListener(() =>
        {
            BarNum.value++;
            BtnSendAway.interactable = BarNum.value > 0;
        });

        BtnSendAway.onClick.AddListener(delegate
        {
            if (BarNum.value <= 0)
            {
                return;
            }
            MessageBoxUtils.ShowMessageBox(LangUtil.GetString("UI_Message_Text_Dismiss"), () =>
            {
                // The slider is read when the confirmation is accepted, not when the button was
                // clicked.
                PlayerNetManager.ReqDimissedSoldier(_dataArmyInfo.ArmsId, (int)BarNum.value);
            }, null, string.Empty);
        });

        var armyGds = GdsManager.Instance.GetGds<GdsArmsData>();
        var gdsAmTbl = armyGds.GetItemById(_dataArmyInfo.ArmsId);

        if (gdsAmTbl == null)
            return;

        //兵种名称
        if (TxtName != null)
        {
            // The level is the table id modulo 100, e.g. id 1207 gives "Lv.7 " followed by the
            // localised name.
            TxtName.text = string.Format("Lv.{0} {1}", (gdsAmTbl.Id % 100), LangUtil.GetString(gdsAmTbl.Name));
        }

        if (ImgIcon != null)
        {
            ImgIcon.sprite = Assets.CustomAssets.Scripts.Foundation.Res.Assets.Load<Sprite>("Ui/Soldier/Sprites/" + gdsAmTbl.Icon);
        }
    }

    private void RefreshData(int current)
    {
        if (TxtNumCur != null)
        {
            TxtNumCur.text = CommonUtils.Num_K(current);
        }

        if (TxtNumAll != null)
        {
            TxtNumAll.text = string.Format("/{0}", CommonUtils.Num_K(_dataArmyInfo.Count));
        }

        if (BtnSendAway != null)
        {
            BtnSendAway.interactable = current >= 0;
        }
    }

    private void OnChangeBarNum(float arg0)
    {
        if (OnSelectedTreatSoldier != null)
        {
            // The float slider value is truncated to an int before it reaches the listener and the
            // labels.
            OnSelectedTreatSoldier(_dataArmyInfo, (int)arg0);
        }
        RefreshData((int)arg0);
    }
}
