using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Com.Albetro.Cod.Protocol;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The hospital: a row per wounded troop type to choose how many to heal or dismiss, the cost of
/// the choice, and the wounded count against the hospital's capacity.
/// </summary>
public class HospitalNewView : Window<HospitalNewModelView>
{
    [SerializeField] protected Button BackBtn;
    [SerializeField] protected Toggle SelectAllToggle;
    [SerializeField] protected Text WoundedTxt;
    [SerializeField] protected Text TreatQueueTxt;
    [SerializeField] protected SoldierWoundedListRect WoundedList;
    [SerializeField] protected SoldierTreatResConsumeRect ConsumeRect;

    private readonly Dictionary<int, int> _treatGroup = new Dictionary<int, int>();

    protected override void Refresh(object dataChangedInfos = null)
    {
    }

    private void OnEnable()
    {
        EventHelper.InitHospitalListAction += OnWoundedChange;
        EventHelper.InitHospitalQueueListAction += OnTreatQueueChange;
    }

    private void OnDisable()
    {
        EventHelper.InitHospitalListAction -= OnWoundedChange;
        EventHelper.InitHospitalQueueListAction -= OnTreatQueueChange;
    }

    private void Start()
    {
        BackBtn.onClick.AddListener(() => Close(WindowAni.CloseAniNone));
        SelectAllToggle.onValueChanged.AddListener(WoundedList.OnSelectAll);
        WoundedList.OnSelectedTreatSoldier = OnSelectTreatSoldier;
        FillList();
    }

    private void OnWoundedChange(Dictionary<int, ArmyInfo> wounded)
    {
        FillList();
    }

    private void OnTreatQueueChange(Dictionary<long, ArmyQueue> queues)
    {
        TreatQueueTxt.text = ModelView.NumLeftTreatQue.ToString();
    }

    /// <summary>
    /// The rows report their chosen counts again as they are filled, so the choice starts empty.
    /// </summary>
    private void FillList()
    {
        _treatGroup.Clear();
        WoundedList.SetData(ModelView.GetAllList(), SelectAllToggle.isOn);
        ConsumeRect.OnTreatGroupChange(_treatGroup);
        WoundedTxt.text = ModelView.GetTotalWounded() + "/" + ModelView.GetHospitalCapacity();
        TreatQueueTxt.text = ModelView.NumLeftTreatQue.ToString();
    }

    private void OnSelectTreatSoldier(ArmyInfo armyInfo, int count)
    {
        _treatGroup[armyInfo.ArmsId] = count;
        ConsumeRect.OnTreatGroupChange(_treatGroup);
    }
}
