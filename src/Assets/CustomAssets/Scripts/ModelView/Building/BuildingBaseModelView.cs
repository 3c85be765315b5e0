/*
 * Holds the client-side state of one city building: id, grid position, type and level config,
 * direction, timers, and flags for upgrading, working, resource collection, dragging and
 * decoration placement. That state is filled from a server BuildingInfo message through SetData,
 * and a data-change event is posted through ModelViewBase whenever a visible value changes. Static
 * members are shared by all instances: the one selected building, and whether some building is
 * initializing, dragging or waiting to place. OnEnable subscribes to the EventHelper
 * server-response events and OnDisable removes the same handlers. Most handlers re-apply a message
 * only when its BuildingId matches Id. The build and push-update handlers match by grid position
 * instead, and can move a temporary view into CityModelView's building dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.City;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.Player;
using Com.Albetro.Cod.Protocol;
using UFramework;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.ModelView.Building
{
    public class BuildingBaseModelView : ModelViewBase
    {
        public static Action<BuildingBaseModelView> SelectedChangeEvent; //选中的建筑修改事件

        public static Action<BuildingBaseModelView>
            OutBuildingChangeEvent; //外部建筑发生改变的事件 ，可能切换外部建筑、移除外部建筑、变更外部建筑 等

        /// <summary>
        /// Raised at the end of every SetData call, with the updated instance.
        /// </summary>
        public static Action<BuildingBaseModelView> BuildingInfoChangeAction;

        /// <summary>
        /// Static config row for the type, assigned in SetData. Width, Height, CanMove,
        /// IsDecoration, BuildingName and CanPlace read it, so they are only valid after SetData.
        /// </summary>
        public BuildingBasic GdsBuildingBasic;

        /// <summary>
        /// Config row for the type and level, assigned in SetData. Level reads it, so Level
        /// reflects the config row, not a separate field.
        /// </summary>
        public BuildingLevel GdsBuildingLevel;
        
        public long Id { get; private set; }

        public int XCoord { get; private set; }

        public int YCoord { get; private set; }

        /// <summary>
        /// Target cell while the building is being moved. CanPlace checks these coordinates, not
        /// XCoord and YCoord, while this building is selected.
        /// </summary>
        public int MovingXCoord { get; private set; }

        public int MovingYCoord { get; private set; }

        public int BuildingTypeId { get; private set; }

        public int Level
        {
            get { return GdsBuildingLevel.Level; }
        }

        public int Width
        {
            get { return GdsBuildingBasic.ModelAreaX; }
        }

        public int Height
        {
            get { return GdsBuildingBasic.ModelAreaY; }
        }

        public Com.Albetro.Cod.Protocol.BuildingDirection BuildingDirection
        {
            get { return _buildingDirection; }
            set
            {
                // Posts a change only when the value actually differs. SetDirection and SetData
                // both go through this check.
                if (_buildingDirection == value)
                {
                    return;
                }

                _buildingDirection = value;
                SafePostDataChangeEvent();
            }
        }

        public string BuildingName
        {
            get { return LangUtil.GetString(GdsBuildingBasic.Name); }
        }

        public bool CanMove
        {
            get { return GdsBuildingBasic.Unmovable == 0; }
        }

        public bool CanPlace
        {
            get
            {
                if (Select)
                {
                    // The building's own BuildingId is passed along with the cell and type to
                    // CityMap.CanPlace.
                    return
                        CityMap.CanPlace(PlayerModel.PlayerData, MovingXCoord, MovingYCoord, GdsBuildingBasic.TypeId,
                            _buildingInfo.BuildingId);
                }

                return CityMap.CanPlace(PlayerModel.PlayerData, XCoord, YCoord, GdsBuildingBasic.TypeId,
                    _buildingInfo.BuildingId);
            }
        }

        private bool _init;

        /// <summary>
        /// Holds whatever value any instance last wrote to Init, not a count. One building clearing
        /// Init sets it to false even if another building is still initializing.
        /// </summary>
        public static bool HasSomeBuildingInit { get; private set; }

        public bool Init
        {
            get { return _init; }
            set
            {
                if (_init == value)
                {
                    return;
                }

                HasSomeBuildingInit = _init = value;

                // Turning Init on also selects this building, which snaps its moving coordinates
                // to its current ones.
                if (_init)
                {
                    Select = _init;
                }

                SafePostDataChangeEvent();
            }
        }

        public bool Select
        {
            get { return SelectedBuildingBaseModelView == this; }
            set
            {
                // Setting true calls SetMovingCoord before the equality check, so it runs even
                // when the building is already selected. It resets the moving cell and posts a
                // change.
                if (value)
                {
                    SetMovingCoord(XCoord, YCoord);
                }

                if (value == Select)
                {
                    return;
                }

                // Setting false only clears the selection when this building is the selected one.
                // For example, if A is selected, B.Select = false returns early and A stays
                // selected.
                SelectedBuildingBaseModelView = value ? this : null;
            }
        }

        private static BuildingBaseModelView _selectedBuildingBaseModelView;

        /// <summary>
        /// Shared by all instances. A change raises SelectedChangeEvent, and every enabled instance
        /// answers by posting its own data change, so both the old and the new selection refresh.
        /// </summary>
        public static BuildingBaseModelView SelectedBuildingBaseModelView
        {
            get { return _selectedBuildingBaseModelView; }
            set
            {
                if (_selectedBuildingBaseModelView == value)
                {
                    return;
                }

                _selectedBuildingBaseModelView = value;
                Utility.SafePostEvent(SelectedChangeEvent, _selectedBuildingBaseModelView);
            }
        }

        /// <summary>
        /// Like HasSomeBuildingInit, this holds the last value written to IsDrag by any instance.
        /// </summary>
        public static bool HasSomeBuildingIsDraging { get; private set; }

        private bool _isDrag;

        public bool IsDrag
        {
            get { return _isDrag; }
            set
            {
                if (_isDrag == value)
                {
                    return;
                }

                HasSomeBuildingIsDraging = _isDrag = value;
                SafePostDataChangeEvent();
            }
        }

        private bool _isUpgrading;

        public bool IsUpgrading
        {
            get { return _isUpgrading; }
            set
            {
                if (_isUpgrading == value)
                {
                    return;
                }

                _isUpgrading = value;
                SafePostDataChangeEvent();
            }
        }

        private bool _isWorking;

        public bool Working
        {
            get { return _isWorking; }
            set
            {
                if (_isWorking == value)
                {
                    return;
                }

                _isWorking = value;
                SafePostDataChangeEvent();
            }
        }

        public BuildingInfo.Types.BuildingResourceOutputMsg BuildingResourceOutputMsg
        {
            get { return _buildingInfo.BuildingResource; }
        }

        /// <summary>
        /// A building counts as a resource building exactly when the server message carries a
        /// BuildingResource entry.
        /// </summary>
        public bool IsResourceBuilding
        {
            get { return BuildingResourceOutputMsg != null; }
        }

        private bool _canCollectResource;

        public bool CanCollectResource
        {
            get { return _canCollectResource; }
            set
            {
                if (_canCollectResource == value)
                {
                    return;
                }

                _canCollectResource = value;
                SafePostDataChangeEvent();
            }
        }

        public CityModelView CityModelView
        {
            // Searches the scene on every access. The handlers below may read it more than once
            // per call.
            get { return FindObjectOfType<CityModelView>(); }
        }

        public long StartTime
        {
            get { return _buildingInfo.StartTime; }
        }

        public long EndTime
        {
            get { return _buildingInfo.EndTime; }
        }

        public long TotalTime
        {
            get { return _buildingInfo.TotalTime; }
        }

        private Com.Albetro.Cod.Protocol.BuildingInfo _buildingInfo;


        /// <summary>
        /// Replaced with a new copy of the message's OutBuildings on each SetData, not merged.
        /// </summary>
        private Dictionary<int, int> _outBuildingDic = new Dictionary<int, int>();

        public Dictionary<int, int> OutBuildingDic
        {
            get { return _outBuildingDic; }
        }

        private Com.Albetro.Cod.Protocol.BuildingDirection _buildingDirection;

        public bool IsDecoration
        {
            get { return GdsBuildingBasic.Decoration != 0; }
        }

        #region 装饰物相关

        /// <summary>
        /// Holds the last value written to WaitToPlace by any instance.
        /// </summary>
        public static bool HasSomeBuildingWaitToPlace { get; private set; }

        private bool _waitToPlace;

        public bool WaitToPlace
        {
            get { return _waitToPlace; }
            set
            {
                if (_waitToPlace == value)
                {
                    return;
                }

                HasSomeBuildingWaitToPlace = _waitToPlace = value;

                // Entering the wait-to-place state also selects this building.
                if (_waitToPlace)
                {
                    Select = _waitToPlace;
                }

                SafePostDataChangeEvent();
            }
        }

        private bool _isDecorationPickUp;

        public bool IsDecortionPickUp
        {
            get { return _isDecorationPickUp; }
            set
            {
                if (_isDecorationPickUp == value)
                {
                    return;
                }

                _isDecorationPickUp = value;
                SafePostDataChangeEvent();
            }
        }

        #endregion

        #region 解锁

        public bool CanUpdate
        {
            get
            {
                // Both checks use the next level, Level + 1. Level comes from GdsBuildingLevel, so
                // SetData must have run first.
                return BuildingManager.CheckMaxLevel(BuildingTypeId, Level + 1) &&
                       BuildingManager.CheckFrontBuilding(PlayerModel.PlayerData, BuildingTypeId, Level + 1);
            }
        }

        #endregion

        public void SetData(BuildingInfo buildingInfo)
        {
            Id = buildingInfo.BuildingId;
            XCoord = buildingInfo.Position.X;
            // The server's Z component becomes YCoord; the grid uses X and Z of the position.
            YCoord = buildingInfo.Position.Z;
            BuildingTypeId = buildingInfo.TypeId;

            _buildingInfo = buildingInfo;
            // The config rows are looked up from the type id and level in the message.
            GdsBuildingBasic = GdsManager.Instance.GetGds<GdsBuildingBasic>()
                .GetItemById(buildingInfo.TypeId);

            GdsBuildingLevel = GdsManager.Instance.GetGds<GdsBuildingLevel>()
                .GetItemById(buildingInfo.TypeId, buildingInfo.Level);

            // These setters post a change only when their value changes. SetData still posts once
            // more, unconditionally, at its end.
            IsUpgrading = buildingInfo.IsUpgrade;

            Working = buildingInfo.IsWork;

            // Collecting is allowed once the stored value reaches five minutes of hourly output.
            // At 600 per hour the threshold is 600 * 5 / 60 = 50. No BuildingResource entry means
            // false.
            CanCollectResource = buildingInfo.BuildingResource != null &&
                                 buildingInfo.BuildingResource.ResourceValue >=
                                 buildingInfo.BuildingResource.ValuePerHour * 5 / 60;

            BuildingDirection = buildingInfo.Direction;

            _outBuildingDic = buildingInfo.OutBuildings.ToDictionary(p => p.Key, p => p.Value);
            SafePostDataChangeEvent();
            Utility.SafePostEvent(BuildingInfoChangeAction, this);
        }

        public void SetInitData(BuildingInfo buildingInfo)
        {
            SetData(buildingInfo);
            // Runs SetData first, then marks the building as initializing, which also selects it.
            Init = true;
        }

        /// <summary>
        /// Overwrites both the committed and the moving coordinates, so they are equal afterwards.
        /// </summary>
        public void SetMovingCoord(int x, int y)
        {
            XCoord = x;
            YCoord = y;
            MovingXCoord = x;
            MovingYCoord = y;

            SafePostDataChangeEvent();
        }

        public void SetDirection(BuildingDirection buildingDirection)
        {
            BuildingDirection = buildingDirection;
        }

        public void SetSelect(bool select)
        {
            Select = select;
        }

        /// <summary>
        /// Every handler added here must be removed in OnDisable, or a disabled view keeps
        /// receiving server events.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();

            SelectedChangeEvent += OnSelectChangeEvent;

            EventHelper.BuildingBeginBuildAction += OnBuildingBeginBuildAction;
            EventHelper.BuildingFinishBuildAction += OnBuildingFinishBuildAction;
            EventHelper.BuildingBeginUpgradeAction += OnBuildingBeginUpgradeAction;
            EventHelper.BuildingFinishUpgradeAction += OnBuildingFinishUpgradeAction;
            EventHelper.BuildingFinishMoveAction += OnBuildingFinishMoveAction;
            EventHelper.BuildingSpeedUpAction += OnBuildingSpeedUpAction;
            EventHelper.OutBuildingInsetAction += OnOutBuildingInsetAction;
            EventHelper.OutBuildingRemoveAction += OnOutBuildingRemoveAction;
            EventHelper.OutBuildingChangeAction += OnOutBuildingChangeAction;

            EventHelper.DecorationBuildingPlaceAction += OnDecorationBuildingPlaceAction;
            EventHelper.DecorationBuildingPickupAction += OnDecorationBuildingPickupAction;

            EventHelper.BuildingResourceRecAction += OnBuildingResourceRecAction;

            EventHelper.BuildingInfoPushUpdateAction += OnBuildingInfoPushUpdateAction;

            EventHelper.BuildingWorkingAction += OnBuildingWorkingAction;
            EventHelper.BuildingWorkingEndAction += OnBuildingWorkingEndAction;

            EventHelper.HospitalChangeQueAction += OnBuildingInfoChanged;
        }


        protected virtual void OnDisable()
        {
            SelectedChangeEvent -= OnSelectChangeEvent;

            EventHelper.BuildingBeginBuildAction -= OnBuildingBeginBuildAction;
            EventHelper.BuildingFinishBuildAction -= OnBuildingFinishBuildAction;
            EventHelper.BuildingBeginUpgradeAction -= OnBuildingBeginUpgradeAction;
            EventHelper.BuildingFinishUpgradeAction -= OnBuildingFinishUpgradeAction;
            EventHelper.BuildingFinishMoveAction -= OnBuildingFinishMoveAction;
            EventHelper.BuildingSpeedUpAction -= OnBuildingSpeedUpAction;
            EventHelper.OutBuildingInsetAction -= OnOutBuildingInsetAction;
            EventHelper.OutBuildingRemoveAction -= OnOutBuildingRemoveAction;
            EventHelper.OutBuildingChangeAction -= OnOutBuildingChangeAction;

            EventHelper.DecorationBuildingPlaceAction -= OnDecorationBuildingPlaceAction;
            EventHelper.DecorationBuildingPickupAction -= OnDecorationBuildingPickupAction;

            EventHelper.BuildingResourceRecAction -= OnBuildingResourceRecAction;

            EventHelper.BuildingInfoPushUpdateAction -= OnBuildingInfoPushUpdateAction;

            EventHelper.BuildingWorkingAction -= OnBuildingWorkingAction;
            EventHelper.BuildingWorkingEndAction -= OnBuildingWorkingEndAction;

            EventHelper.HospitalChangeQueAction -= OnBuildingInfoChanged;
        }

        #region 装饰物逻辑响应

        private void OnDecorationBuildingPlaceAction(BuildingInfo buildingInfo)
        {
            if (buildingInfo.BuildingId != Id)
            {
                return;
            }

            // Both decoration flags are cleared before SetData, so the change event that SetData
            // posts already shows the placed state.
            IsDecortionPickUp = false;
            WaitToPlace = false;
            SetData(buildingInfo);
        }

        private void OnDecorationBuildingPickupAction(BuildingInfo buildingInfo)
        {
            if (buildingInfo.BuildingId != Id)
            {
                return;
            }

            IsDecortionPickUp = true;
            SetData(buildingInfo);
            // The pickup flag and the new data are applied before the building is handed to
            // CityModelView.
            CityModelView.PackageDecorationBuilding(this);
        }

        #endregion

        private void OnSelectChangeEvent(BuildingBaseModelView buildingBaseModelView)
        {
            // Every instance refreshes on any selection change, because its Select getter compares
            // against the shared selection.
            SafePostDataChangeEvent();
        }

        #region 处理服务器返回建筑操作逻辑

        private void OnBuildingBeginBuildAction(BuildingInfo buildingInfo)
        {
            // Matches by grid position rather than by Id. A view whose Id differs from the
            // server's, such as one in TempBuildingBaseModelViewDic, still receives the message.
            if (buildingInfo.Position.X != XCoord ||
                buildingInfo.Position.Z != YCoord)
            {
                return;
            }

            // A temporary view with a different id is registered in CityBuildingBaseModelViewDic
            // under its current Id, before SetData replaces that Id. The whole temporary
            // dictionary is then cleared.
            if (buildingInfo.BuildingId != Id && CityModelView.TempBuildingBaseModelViewDic.ContainsValue(this))
            {
                CityModelView.CityBuildingBaseModelViewDic.Add(Id, this);
                CityModelView.TempBuildingBaseModelViewDic.Clear();
            }

            // Init is turned off before the new data is applied.
            Init = false;
            SetData(buildingInfo);
            CityModelView.RemoveBuildingBaseModelViewByCoord(this);
        }

        private void OnBuildingFinishBuildAction(BuildingInfo buildingInfo)
        {
            if (buildingInfo.Position.X != XCoord ||
                buildingInfo.Position.Z != YCoord)
            {
                return;
            }

            // Same promotion of a temporary view as in OnBuildingBeginBuildAction. Init is left
            // unchanged here.
            if (buildingInfo.BuildingId != Id && CityModelView.TempBuildingBaseModelViewDic.ContainsValue(this))
            {
                CityModelView.CityBuildingBaseModelViewDic.Add(Id, this);
                CityModelView.TempBuildingBaseModelViewDic.Clear();
            }

            SetData(buildingInfo);
            CityModelView.RemoveBuildingBaseModelViewByCoord(this);
        }

        private void OnBuildingBeginUpgradeAction(BuildingInfo buildingInfo)
        {
            // Goes through ResetData, so every instance posts a change but only the one with a
            // matching Id takes the data.
            ResetData(buildingInfo);
        }

        private void OnBuildingFinishUpgradeAction(BuildingInfo buildingInfo)
        {
            ResetData(buildingInfo);
        }

        private void OnBuildingFinishMoveAction(BuildingInfo buildingInfo)
        {
            ResetData(buildingInfo);
        }

        private void OnBuildingSpeedUpAction(BuildingInfo buildingInfo)
        {
            ResetData(buildingInfo);
        }

        private void OnOutBuildingInsetAction(BuildingInfo buildingInfo)
        {
            ResetData(buildingInfo);
            // Raised by every enabled instance, whether or not the message's BuildingId matches
            // this one.
            Utility.SafePostEvent(OutBuildingChangeEvent, this);
        }

        private void OnOutBuildingChangeAction(BuildingInfo buildingInfo)
        {
            // Unlike insert and remove, this handler filters by Id first, so only the matching
            // instance raises OutBuildingChangeEvent.
            if (buildingInfo.BuildingId != Id)
            {
                return;
            }

            SetData(buildingInfo);
            Utility.SafePostEvent(OutBuildingChangeEvent, this);
        }

        private void OnOutBuildingRemoveAction(BuildingInfo buildingInfo)
        {
            ResetData(buildingInfo);
            Utility.SafePostEvent(OutBuildingChangeEvent, this);
        }

        private void OnBuildingResourceRecAction(BuildingInfo buildingInfo)
        {
            ResetData(buildingInfo);
        }

        private void OnBuildingWorkingAction(BuildingInfo buildingInfo)
        {
            ResetData(buildingInfo);
        }

        private void OnBuildingWorkingEndAction(BuildingInfo buildingInfo)
        {
            ResetData(buildingInfo);
        }

        private void OnBuildingInfoPushUpdateAction(BuildingInfo buildingInfo)
        {
            // Every instance posts a change first. An exact Id match then just applies the data.
            // Any other view at the same grid position is handled like a finished build.
            SafePostDataChangeEvent();
            if (Id == buildingInfo.BuildingId)
            {
                SetData(buildingInfo);
                return;
            }

            if (buildingInfo.Position.X != XCoord ||
                buildingInfo.Position.Z != YCoord)
            {
                return;
            }


            if (buildingInfo.BuildingId != Id && CityModelView.TempBuildingBaseModelViewDic.ContainsValue(this))
            {
                CityModelView.CityBuildingBaseModelViewDic.Add(Id, this);
                CityModelView.TempBuildingBaseModelViewDic.Clear();
            }

            SetData(buildingInfo);
            CityModelView.RemoveBuildingBaseModelViewByCoord(this);
        }

        private void ResetData(BuildingInfo buildingInfo)
        {
            // The change is posted before the Id check, so all instances refresh on any of these
            // events, while only the matching one applies SetData.
            SafePostDataChangeEvent();
            if (buildingInfo.BuildingId != Id)
            {
                return;
            }

            SetData(buildingInfo);
        }

        /// <summary>
        /// The hospital queue event carries only a building id, so the matching view just refreshes
        /// without new data.
        /// </summary>
        private void OnBuildingInfoChanged(long buildingUid)
        {
            if (buildingUid != Id)
                return;
            SafePostDataChangeEvent();
        }

        #endregion
    }
}
