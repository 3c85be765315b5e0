/*
 * Describes one prerequisite building for an upgrade. SetData stores the required building's
 * config id and level, along with the building being upgraded. Whether the prerequisite is met,
 * and the name shown for it, are not stored. They are computed on each read from CityModelView's
 * building lookup and the GdsBuildingBasic config table.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.ModelView.Building;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Com.Albetro.Cod.Protocol;
using UFramework;
using UnityEngine;

public class BuildingUpgradeFrontBuildingItemModelView : ModelViewBase
{
    private bool _frontBuildingIsOk;
    public bool FrontBuildingIsOk
    {
        // False when no building of FrontBuildingCfgId is found or its level is below
        // FrontBuildingNeedLevel. For example, needing level 5 gives false for a building at level
        // 4 and true at level 5 or above.
        get
        {
            if (FrontBuildingBaseModelView == null)
            {
                return false;
            }
            if (FrontBuildingBaseModelView.Level < FrontBuildingNeedLevel)
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// 需要前置建筑建筑数据
    /// </summary>
    private BuildingBaseModelView _buildingBaseModelView;
    public BuildingBaseModelView BuildingBaseModelView
    {
        get { return _buildingBaseModelView; }
        private set
        {
            if(_buildingBaseModelView == value) {
                return;
            }
            _buildingBaseModelView = value;
        }
    }

    private int _frontBuildingCfgId;
    /// <summary>
    /// 需要前置建筑建筑的typeId
    /// </summary>
    public int FrontBuildingCfgId
    {
        get { return _frontBuildingCfgId; }
        private set
        {
            if (_frontBuildingCfgId == value)
            {
                return;
            }
            _frontBuildingCfgId = value;
        }
    }

    private int _frontBuildingNeedLevel;
    /// <summary>
    /// 需要前置建筑的等级
    /// </summary>
    public int FrontBuildingNeedLevel
    {
        get { return _frontBuildingNeedLevel; }
        private set
        {
            if (_frontBuildingNeedLevel == value)
            {
                return;
            }
            _frontBuildingNeedLevel = value;
        }
    }

    /// <summary>
    /// 建筑名字
    /// </summary>
    public string BuildingName
    {
        get
        {
            // The config record's Name is used as the key passed to LangUtil.GetString.
            var typeId = GdsManager.Instance.GetGds<GdsBuildingBasic>().GetItemById(FrontBuildingCfgId).Name;
            return LangUtil.GetString(typeId);
        }
    }
    
    public BuildingBaseModelView FrontBuildingBaseModelView
    {
        // Looked up by FrontBuildingCfgId on every access, so it follows the city's current
        // buildings rather than a value fixed in SetData.
        get {
            return CityModelView.GetMaxLevelBuildingBaseModelViewByTypeId(FrontBuildingCfgId);
        }
    }

    public void SetData(BuildingBaseModelView buildingBaseModelView ,int frontBuildingCfgId, int frontBuildingNeedLevel)
    {
        FrontBuildingCfgId = frontBuildingCfgId;
        FrontBuildingNeedLevel = frontBuildingNeedLevel;
        BuildingBaseModelView = buildingBaseModelView;
        SafePostDataChangeEvent();
    }
}
