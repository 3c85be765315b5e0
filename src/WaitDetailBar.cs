/*
 * Detail panel for one army: a slider picks an amount between 1 and the army's count, and plus and
 * minus buttons step it by one. Confirm posts a new ArmyInfo with that amount on the static
 * AddSoldierList event. Dismiss sends a wounded-soldier dismissal request with the same amount and
 * ignores the reply. SetData must run before any slider change, because the label reads the stored
 * army.
 */
using System;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Network.Socket;
using Assets.CustomAssets.Scripts.Foundation.Res;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Com.Albetro.Cod.Protocol;
using UFramework;
using UnityEngine;
using UnityEngine.UI;
using CommonUtility = Assets.CustomAssets.Scripts.Foundation.Common.Utility;
using Utility = Assets.CustomAssets.Scripts.Foundation.Common.Utility;

public class WaitDetailBar : MonoBehaviour
{
    /// <summary>
    /// Static, so every subscriber hears confirmations from any panel.
    /// </summary>
    public static Action<ArmyInfo> AddSoldierList;

    [SerializeField]
    protected Image Img;

    [SerializeField]
    protected Button JiaBtn;
    [SerializeField]
    protected Button JianBtn;

    [SerializeField]
    protected Button DissBtn;
    [SerializeField]
    protected Button DeterBtn;

    [SerializeField]
    protected Slider DragBar;
    [SerializeField]
    protected Text PercentTxt;

    private ArmyInfo _current;

    private void Start()
    {
        DragBar.onValueChanged.AddListener(OnValueChange);
        JiaBtn.onClick.AddListener(OnJiaClick);
        JianBtn.onClick.AddListener(OnJianClick);
        DissBtn.onClick.AddListener(OnDissClick);
        DeterBtn.onClick.AddListener(OnDeterClick);
    }

    private void OnDeterClick()
    {
        // A fresh ArmyInfo carries the picked amount and leaves the stored army unchanged.
        var pai = new ArmyInfo();
        pai.ArmsId = _current.ArmsId;
        // The cast truncates any fractional slider value.
        pai.Count = (int)DragBar.value;
        CommonUtility.SafePostEvent(AddSoldierList, pai);
    }

    private void OnDissClick()
    {
        var pai = new ArmyInfo();
        pai.ArmsId = _current.ArmsId;
        pai.Count = (int)DragBar.value;

        var req = new ReqWoundedSoldierDimissed();
        req.ArmyInfo = pai;
       NoObjSingleton<PomeloClient>.Instance.Request(global::Com.Albetro.Cod.Protocol.CmdWrapper.Types.CmdType.ReqWoundedSoldierDimissed, req, BackMsg);

    }

    private void BackMsg(byte[] obj)
    {
     
    }

    private void OnJianClick()
    {
        DragBar.value -= 1;
    }

    private void OnJiaClick()
    {
        DragBar.value += 1;
    }

    public void SetData(ArmyInfo pai)
    {
        _current = pai;
        DragBar.minValue = 1;
        DragBar.maxValue = pai.Count;
        DragBar.value = pai.Count;
        // Called directly so the label is filled even when the slider value did not change.
        OnValueChange(pai.Count);
        var armyGds = GdsManager.Instance.GetGds<GdsArmsData>();
        var gdsAmTbl = armyGds.GetItemById(pai.ArmsId);
        if (gdsAmTbl == null)
        {
            return;
        }
        Img.sprite = Assets.CustomAssets.Scripts.Foundation.Res.Assets.Load<Sprite>("Ui/Soldier/Sprites/" + gdsAmTbl.Icon);
    }

    private void OnValueChange(float value)
    {
        // Both numbers use "n0", grouped with no decimals; e.g. 1234 of 5000 shows as 1,234/5,000
        // in an English culture.
        PercentTxt.text = value.ToString("n0") + "/" + _current.Count.ToString("n0");
    }
}
