/*
 * Models one lockable city area: its size and id, whether it is unlocked or being unlocked, and
 * whether the player may select or unlock it. The unlocked and unlocking states are read live from
 * PlayerModel.PlayerData on each access. The unlock timing comes from the last UnlockingAreaInfo
 * that SetData accepted. While enabled, the model listens to area and building events and posts a
 * data-change event for each one, so views re-read these properties. SetAreaSize must assign
 * AreaId before SetData can accept any info, because SetData filters by that id.
 */
using System;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.ModelView.Building;
using Com.Albetro.Cod.Protocol;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.ModelView.Ui.InnerCity
{
    public class LockAreaModelView : ModelViewBase
    {
        public static Action<long, bool> SetSelectAction;
        /// <summary>
        /// A static hook shared by all instances. It is raised with this instance only when Select
        /// changes to true; a change to false does not raise it.
        /// </summary>
        public static Action<LockAreaModelView> OnSelectAction;

        public int Width;
        public int Height;
        public int AreaId;
        /// <summary>
        /// Assigned only by SetData when the area id matches. StartTime and EndTime read from it,
        /// so they depend on a matching SetData call having happened first.
        /// </summary>
        UnlockingAreaInfo _unlockingAreaInfo;
        bool _select;
        CityModelView _cityModelView;

        public long StartTime
        {
            get
            {
                return _unlockingAreaInfo.StartTime;
            }
        }

        public long EndTime
        {
            get
            {
                return _unlockingAreaInfo.EndTime;
            }
        }

        public bool IsUnlocked
        {
            get
            {
                return PlayerModel.PlayerData.UnlockAreaHashSet.Contains(AreaId);
            }
        }

        public bool IsUnlocking
        {
            get
            {
                return PlayerModel.PlayerData.UnlockingAreaDic.ContainsKey(AreaId);
            }
        }

        public bool Select
        {
            get
            {
                return _select;
            }
            set
            {
                // Setting the same value again returns early, so no events are posted.
                if (_select == value) return;

                _select = value;

                if (_select)
                {
                    Utility.SafePostEvent(OnSelectAction, this);
                }

                SafePostDataChangeEvent();
            }
        }

        public bool CanUnLock
        {
            get
            {
                // The area can be unlocked only when it is not yet unlocked, it is valid for
                // unlocking, and the unlock count check passes. Any failing check gives false.
                if (AreaManager.IsAreaUnlocked(PlayerModel.PlayerData, AreaId) || !AreaManager.IsUnlockAreaVaild(PlayerModel.PlayerData, AreaId) || !AreaManager.CheckUnlockAreaMaxCount(PlayerModel.PlayerData))
                {
                    return false;
                }

                return true;
            }
        }

        public bool CanSelect
        {
            get
            {
                if (AreaManager.IsAreaUnlocked(PlayerModel.PlayerData, AreaId))
                {
                    return false;
                }

                return true;
            }
        }

        public CityModelView CityModelView
        {
            get
            {
                return _cityModelView;
            }
        }

        public void GetUnlockCondition(out int typeId, out int level)
        {
            typeId = -1;
            level = -1;
            // The condition comes from the player data as a whole; this area's id is not passed
            // in.
            PlayerModel.PlayerData.GetAreaCountCondition(out typeId, out level);

        }

        public void SetAreaSize(int w, int h, int areaId)
        {
            Width = w;
            Height = h;
            AreaId = areaId;

            SafePostDataChangeEvent();
        }

        public void SetData(UnlockingAreaInfo unlockingAreaInfo)
        {
            // A change event is posted even when the info belongs to another area, so every
            // listening area refreshes on each area event. A matching id then stores the info and
            // posts a second event.
            SafePostDataChangeEvent();

            if (unlockingAreaInfo.UnlockAreaId != AreaId)
            {
                return;
            }

            _unlockingAreaInfo = unlockingAreaInfo;

            SafePostDataChangeEvent();
        }

        /// <summary>
        /// The area id argument is ignored; any unlock anywhere refreshes this area.
        /// </summary>
        public void OnUnlockedAction(int areaId)
        {
            SafePostDataChangeEvent();
        }

        public void SetSelect(bool select)
        {
            Select = select;
        }

        public void SetCityModelView(CityModelView cityModelView)
        {
            _cityModelView = cityModelView;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Begin, finish and speed-up events and server pushes all feed SetData, which keeps
            // only info whose id equals AreaId.
            EventHelper.AreaUnlockingBeginAction += SetData;
            EventHelper.AreaUnlockingFinishAction += SetData;
            EventHelper.AreaUnlockingSpeedUpAction += SetData;
            EventHelper.AreaUnlockedAction += OnUnlockedAction;
            PlayerData.AreaInfoPushUpdateAction += SetData;
            EventHelper.BuildingFinishBuildAction += OnBuildingInfoChange;
            EventHelper.BuildingFinishUpgradeAction += OnBuildingInfoChange;
            EventHelper.BuildingInfoPushUpdateAction += OnBuildingInfoChange;
        }

        protected void OnDisable()
        {
            // Removes the same eight handlers that OnEnable added, so a disabled area stops
            // reacting to events.
            EventHelper.AreaUnlockingBeginAction -= SetData;
            EventHelper.AreaUnlockingFinishAction -= SetData;
            EventHelper.AreaUnlockingSpeedUpAction -= SetData;
            EventHelper.AreaUnlockedAction -= OnUnlockedAction;
            PlayerData.AreaInfoPushUpdateAction -= SetData;
            EventHelper.BuildingFinishBuildAction -= OnBuildingInfoChange;
            EventHelper.BuildingFinishUpgradeAction -= OnBuildingInfoChange;
            EventHelper.BuildingInfoPushUpdateAction -= OnBuildingInfoChange;
        }

        /// <summary>
        /// The building info is not inspected. Any build, upgrade or pushed building update only
        /// posts a change event, which makes views re-read CanUnLock and the other properties.
        /// </summary>
        private void OnBuildingInfoChange(BuildingInfo buildingInfo)
        {

            SafePostDataChangeEvent();
        }
    }
}
