/*
 * Shows one building in the build queue: its name in red, its icon, and, while it is upgrading, a
 * countdown that Update recomputes every frame. Depending on the seconds left, it shows either a
 * paid speed-up button or a free speed-up button. The paid one opens the item speed-up window with
 * the building's id and times in seconds. The free one sends a free speed-up request for the
 * building.
 */
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.NetManager;
using Assets.CustomAssets.Scripts.View.Building;
using Assets.CustomAssets.Scripts.View.UiManager;
using Com.Albetro.Cod.Protocol;
using UFramework;
using UnityEngine;
using UnityEngine.UI;
using CustomAssets.Scripts.ModelView.Ui.BackPack;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Model;

public class BuildingQueueFullItemView : ViewBase<BuildingQueueFullItemModelView>
{
    [SerializeField]
    protected Text BuildingSpeedNameText;
    [SerializeField]
    protected Text BuildingSpeedTimeText;
    [SerializeField]
    protected Button BuildingSpeedTimeButton;
    [SerializeField]
    protected Button BuildingFreeSpeedTimeButton;
    [SerializeField]
    protected Image CutLineImage;
    [SerializeField]
    protected Image BuildingIconImage;

    protected override void Refresh(object dataChangedInfos = null)
    {
        RefreshBuildingQueueInfo();
    }

    protected void OnEnable()
    {
        BuildingSpeedTimeButton.onClick.AddListener(OnBuildingSpeedTimeButton);
        BuildingFreeSpeedTimeButton.onClick.AddListener(OnBuildingFreeSpeedTimeButton);
    }

    protected void OnDisable()
    {
        BuildingSpeedTimeButton.onClick.RemoveListener(OnBuildingSpeedTimeButton);
        BuildingFreeSpeedTimeButton.onClick.RemoveListener(OnBuildingFreeSpeedTimeButton);
    }

    /// <summary>
    /// Polls every frame so the countdown and the free/paid button choice follow server time
    /// without any event.
    /// </summary>
    protected void Update()
    {
        SetUpradeBuildingInfo();
    }

    void SetUpradeBuildingInfo()
    {
        // With no building or no upgrade running, nothing is updated and the texts keep their last
        // values.
        if (ModelView.BuildingBaseModelView == null)
        {
            return;
        }

        if (ModelView.BuildingBaseModelView.IsUpgrading == false)
        {
            return;
        }

        RefreshBuildingQueueInfo();
        // EndTime and server time are treated as milliseconds; the difference is rounded up to
        // whole seconds. For example, 61,500 ms left gives 62 s.
        var endTimeSec = Mathf.CeilToInt((ModelView.BuildingBaseModelView.EndTime - Utility.GetServerTime()) / 1000f);
        const int buildingClearCdFreeCost = ClientSyncConsts.Building.BaseFreeTime;

        // Once the remaining seconds drop below the free threshold, the paid button is hidden and
        // the free one is shown; at or above it the reverse.
        if (endTimeSec < buildingClearCdFreeCost)
        {
            BuildingSpeedTimeButton.gameObject.SetActive(false);
            BuildingFreeSpeedTimeButton.gameObject.SetActive(true);
        }
        else
        {
            BuildingSpeedTimeButton.gameObject.SetActive(true);
            BuildingFreeSpeedTimeButton.gameObject.SetActive(false);
        }
        
        BuildingSpeedTimeText.text = "<color=#ff0000>" + Utility.FormatTimeFromSeconds(endTimeSec) + "</color>";
    }
    
    /// <summary>
    /// The icon comes from the level config for the building's current type and level; if that
    /// config is missing, the previous sprite stays.
    /// </summary>
    void RefreshBuildingQueueInfo()
    {
        BuildingSpeedNameText.text = "<color=#ff0000>" + ModelView.BuildingBaseModelView.BuildingName + "</color>";
        CutLineImage.color = Color.red;
        BuildingLevel buildingLevel = GdsManager.Instance.GetGds<GdsBuildingLevel>().GetItemById(ModelView.BuildingBaseModelView.BuildingTypeId, ModelView.BuildingBaseModelView.Level);
        if (buildingLevel != null)
        {
            BuildingIconImage.sprite = CODUtil.GetSpriteByName(buildingLevel.Icon);
        }
    }

    void OnBuildingSpeedTimeButton()
    {
        if (ModelView.BuildingBaseModelView == null)
        {
            return;
        }
        // Builds the single-entry parameter list for ItemSpeedUpView. The id is the building
        // instance id, and the end, start and total times are converted from milliseconds to whole
        // seconds by integer division.
        ItemSpeedOpen itemSpeedOpen = new ItemSpeedOpen();
        itemSpeedOpen.Id = ModelView.BuildingBaseModelView.Id;
        itemSpeedOpen.Sender = SpeedUpSender.Building;
        itemSpeedOpen.Speedtype = SpeedType.Building;
        itemSpeedOpen.EndTime = (int)(ModelView.BuildingBaseModelView.EndTime / 1000L);
        itemSpeedOpen.StartTime = (int)(ModelView.BuildingBaseModelView.StartTime / 1000L);
        itemSpeedOpen.TotalTime = (int)(ModelView.BuildingBaseModelView.TotalTime / 1000L);

        List<ItemSpeedOpen> param = new List<ItemSpeedOpen>();
        param.Add(itemSpeedOpen);
        CODWindowManager.Instance.Open(UiViewEnum.ItemSpeedUpView, param, WindowLayer.Popup, WindowAni.DefaultOpen);
    }
    
    void OnBuildingFreeSpeedTimeButton()
    {
        if (ModelView.BuildingBaseModelView == null)
        {
            return;
        }

        var speedupCostType = NotifyBuildingSpeedup.Types.SpeedupCostType.TypeFree;

        // Sends the speed-up with the free cost type and zeros for the remaining two arguments;
        // the view itself does not change here.
        PlayerNetManager.NotifyBuildingSpeedUp(ModelView.BuildingBaseModelView.Id, speedupCostType, 0, 0);
    }
}
