/*
 * Shows the two building-upgrade queue slots on the home screen and reacts to taps on them. Every
 * frame Update recomputes each slot's remaining seconds, countdown text, animator state and
 * progress bar from the server clock. OnBuildQueueChanged fills the slots from the player's
 * upgrading-building list once player data is ready and whenever the events hooked in OnEnable
 * fire. Tapping a filled slot either refreshes the slots, sends a free speed-up, or opens the item
 * speed-up window, depending on time left. Tapping an empty slot runs GotoRecommandArea, which
 * picks one of several suggestions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CustomAssets.Scripts.Foundation.VersionBranch;
using CustomAssets.Scripts.ModelView.Ui.BackPack;
using Assets.CustomAssets.Scripts.Foundation;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using static Assets.CustomAssets.Scripts.Model.ClientSync.City.CityMap;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.NetManager;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Model.Tip;
using Assets.CustomAssets.Scripts.ModelView.Building;
using Assets.CustomAssets.Scripts.ModelView.Ui.Home;
using Assets.CustomAssets.Scripts.View.CameraView;
using Assets.CustomAssets.Scripts.View.UiManager;
using Com.Albetro.Cod.Protocol;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.Home
{
    public class BuildQueueHomeView : Window<BuildQueueHomeModelView>
    {
        [SerializeField] protected Text Queue1CDText;
        [SerializeField] protected Text Queue2CDText;
        [SerializeField] protected Image TimeBar1;
        [SerializeField] protected Image TimeBar2;
        [SerializeField] protected Animator Ani1;
        [SerializeField] protected Animator Ani2;
        [SerializeField] protected Button BuildQueue1Btn;
        [SerializeField] protected Button BuildQueue2Btn;

        /// <summary>
        /// Backing fields for the two slots; null means the slot is empty.
        /// </summary>
        private BuildingInfo _buildInfo1, _buildInfo2;

        private BuildingInfo BuildQueue1
        {
            get { return _buildInfo1; }
            // Every assignment resets the animator to state 0, including re-assigning null. A null
            // value also blanks the countdown and hides the bar.
            set
            {
                if (value == null)
                {
                    Queue1CDText.text = string.Empty;
                    TimeBar1.enabled = false;
                }

                Ani1.SetInteger("state", 0);
                _buildInfo1 = value;
            }
        }

        private BuildingInfo BuildQueue2
        {
            get { return _buildInfo2; }
            set
            {
                if (value == null)
                {
                    Queue2CDText.text = string.Empty;
                    TimeBar2.enabled = false;
                }

                Ani2.SetInteger("state", 0);
                _buildInfo2 = value;
            }
        }

        protected void Update()
        {
            UpdateBuildingList();
        }

        /// <summary>
        /// Called every frame through Update. Remaining seconds are rounded up, so 1500 ms left
        /// shows as 2 s.
        /// </summary>
        private void UpdataBuldingQueue1UI()
        {
            if (BuildQueue1 == null)
            {
                // Re-assigning null each frame keeps the text cleared and the animator at state 0
                // while the slot stays empty.
                BuildQueue1 = null;
                return;
            }

            int leftTime =
                Mathf.CeilToInt((BuildQueue1.EndTime - Utility.GetServerTime()) / 1000f);

            int upTimeThreshold = ClientSyncConsts.Building.BaseFreeTime;

            bool isShow = false;
            // At or past the end time the slot is emptied, and isShow stays false so the text and
            // bar are hidden below.
            if (leftTime <= 0)
            {
                BuildQueue1 = null;
            }
            else if (leftTime < upTimeThreshold)
            {
                isShow = true;
                Ani1.SetInteger("state", 2);
            }
            else
            {
                isShow = true;
                Ani1.SetInteger("state", 1);
            }

            string show = string.Empty;
            if (isShow)
            {
                show = Utility.FormatTimeFromSeconds(leftTime);
            }

            Queue1CDText.text = show;
            TimeBar1.enabled = isShow;
            // Start and end times are in milliseconds. With start 0, end 100000 and 30 s left,
            // totalSeconds is 100 and the fill is 1 - 30/100 = 0.7, clamped to the range 0 to 1.
            if (VersionBranch.IsFuture && BuildQueue1 != null)
            {
                float totalSeconds = (BuildQueue1.EndTime - BuildQueue1.StartTime) / 1000L;
                var progress = 1f - leftTime / totalSeconds;
                if (progress > 1)
                {
                    progress = 1;
                }
                else if (progress < 0)
                {
                    progress = 0;
                }

                TimeBar1.fillAmount = progress;
            }
        }

        /// <summary>
        /// Same logic as the first slot, applied to the second slot's text, bar and animator.
        /// </summary>
        private void UpdataBuldingQueue2UI()
        {
            if (BuildQueue2 == null)
            {
                BuildQueue2 = null;
                return;
            }

            int leftTime = Mathf.CeilToInt((BuildQueue2.EndTime - Utility.GetServerTime()) / (float) 1000);

            int upTimeThreshold = ClientSyncConsts.Building.BaseFreeTime;

            bool isShow = false;
            if (leftTime <= 0)
            {
                BuildQueue2 = null;
            }
            else if (leftTime < upTimeThreshold)
            {
                isShow = true;
                Ani2.SetInteger("state", 2);
            }
            else
            {
                isShow = true;
                Ani2.SetInteger("state", 1);
            }

            string show = string.Empty;
            if (isShow)
            {
                show = Utility.FormatTimeFromSeconds(leftTime);
            }

            Queue2CDText.text = show;
            TimeBar2.enabled = isShow;

            if (VersionBranch.IsFuture && BuildQueue2 != null)
            {
                float totalSeconds = (BuildQueue2.EndTime - BuildQueue2.StartTime) / 1000L;
                var progress = 1f - leftTime / totalSeconds;
                if (progress > 1)
                {
                    progress = 1;
                }
                else if (progress < 0)
                {
                    progress = 0;
                }

                TimeBar2.fillAmount = progress;
            }
        }

        private void UpdateBuildingList()
        {
            UpdataBuldingQueue1UI();
            UpdataBuldingQueue2UI();
        }

        private void OnClickBuildingQueue1()
        {
            OnClickBuildingQueue(BuildQueue1);
        }

        private void OnClickBuildingQueue2()
        {
            OnClickBuildingQueue(BuildQueue2);
        }

        /// <summary>
        /// The branches match the time bands used for the animator states, so the slot's visual
        /// state predicts what a tap will do. Remaining time here uses integer division, so it is
        /// truncated rather than rounded up.
        /// </summary>
        private void OnClickBuildingQueue(BuildingInfo info)
        {
            if (info == null)
            {
                GotoRecommandArea();
                return;
            }

            long leftTime = (info.EndTime - Utility.GetServerTime()) / 1000;

            var upTimeThreshold = ClientSyncConsts.Building.BaseFreeTime;

            // An expired upgrade only triggers a rebuild of both slots from the player data.
            if (leftTime <= 0)
            {
                OnBuildQueueChanged();
            }
            else if (leftTime < upTimeThreshold)
            {
                // The free speed-up request is sent and the slots are rebuilt right away, without
                // waiting for a server reply.
                var type = NotifyBuildingSpeedup.Types.SpeedupCostType.TypeFree;
                PlayerNetManager.NotifyBuildingSpeedUp(info.BuildingId, type, 0, 0);
                OnBuildQueueChanged();
            }
            else
            {
                // The speed-up window takes times in whole seconds, so the millisecond values are
                // divided by 1000 and cast to int.
                var itemSpeedModelView = new ItemSpeedOpen
                {
                    Id = info.BuildingId,
                    Sender = SpeedUpSender.Building,
                    Speedtype = SpeedType.Building,
                    EndTime = (int)(info.EndTime / 1000),
                    StartTime = (int)(info.StartTime / 1000),
                    TotalTime = (int)(info.TotalTime / 1000),
                };
                var lst = new List<ItemSpeedOpen>();
                lst.Add(itemSpeedModelView);
                CODWindowManager.Instance.Open(UiViewEnum.ItemSpeedUpView, lst, WindowLayer.Popup, WindowAni.DefaultOpen);
            }
        }

        /// <summary>
        /// Looks up the entry with the same BuildingId and removes it from the given list. This
        /// stops the caller's loop from placing the same building in a second slot. Returns null if
        /// info is null or the building is no longer in the list.
        /// </summary>
        private BuildingInfo GetInfoInList(ref List<BuildingInfo> lists, BuildingInfo info)
        {
            if (info == null)
            {
                return null;
            }

            foreach (var l in lists)
            {
                if (l.BuildingId == info.BuildingId)
                {
                    lists.Remove(l);
                    return l;
                }
            }

            return null;
        }

        private void OnBuildingQueueChangedAction(BuildingInfo buildingInfo)
        {
            OnBuildQueueChanged();
        }

        /// <summary>
        /// Keeps a building in its current slot while it is still upgrading, then places the
        /// remaining upgrading buildings into empty or expired slots. Slot 1 is filled first. A
        /// later entry can overwrite slot 1 if the building just placed there has already passed
        /// its end time.
        /// </summary>
        private void OnBuildQueueChanged(Dictionary<long, BuildingInfo> info = null)
        {
            List<BuildingInfo> infos = PlayerModel.PlayerData.UpgradingBuildingInfoList;
            BuildQueue1 = GetInfoInList(ref infos, BuildQueue1);
            BuildQueue2 = GetInfoInList(ref infos, BuildQueue2);

            foreach (var buildingInfo in infos)
            {
                var currentTime = Utility.GetServerTime();
                if (BuildQueue1 == null || BuildQueue1.EndTime < currentTime)
                {
                    BuildQueue1 = buildingInfo;
                }
                else if (BuildQueue2 == null || BuildQueue2.EndTime < currentTime)
                {
                    BuildQueue2 = buildingInfo;
                }
            }
        }

        /// <summary>
        /// Loading waits in a coroutine because the upgrading list can only be read once player
        /// data is ready. Listeners added here are removed in OnDisable.
        /// </summary>
        protected void OnEnable()
        {
            StartCoroutine(DelayProcessPlayerDataCoroutine());

            BuildQueue1Btn.onClick.AddListener(OnClickBuildingQueue1);
            BuildQueue2Btn.onClick.AddListener(OnClickBuildingQueue2);

            EventHelper.InitBuildingListAction += OnBuildQueueChanged;
            EventHelper.BuildingInfoPushUpdateAction += OnBuildingQueueChangedAction;
        }

        private IEnumerator DelayProcessPlayerDataCoroutine()
        {
            while (!PlayerModel.IsPlayerDataReady)
            {
                yield return null;
            }

            OnBuildQueueChanged();
        }

        protected void OnDisable()
        {
            BuildQueue1Btn.onClick.RemoveListener(OnClickBuildingQueue1);
            BuildQueue2Btn.onClick.RemoveListener(OnClickBuildingQueue2);

            EventHelper.InitBuildingListAction -= OnBuildQueueChanged;
            EventHelper.BuildingInfoPushUpdateAction -= OnBuildingQueueChangedAction;
        }

        /// <summary>
        /// Intentionally empty; the slots are driven by Update and the building events rather than
        /// by model-view refreshes.
        /// </summary>
        protected override void Refresh(object dataChangedInfos = null)
        {

        }

        /// <summary>
        /// Computes all four candidates up front and then chooses one. The setting value is a
        /// percentage, so 80 becomes a rate of 0.8. When the used-area rate reaches that rate,
        /// unlocking the lowest-id area comes first and upgrading a building second. Below it,
        /// building a new type comes first, then upgrading, then unlocking an area. If nothing
        /// applies, a warning message box is shown.
        /// </summary>
        private void GotoRecommandArea()
        {
            var unlockAreaMinId = GetCanUnlockAreaMinId(PlayerModel.PlayerData);
            var needUpdateBuildingUid = GetNeedUpdateBuildingUidByPriority(PlayerModel.PlayerData);
            float canGoRate = GdsManager.Instance.GetGds<GdsSetting>().GetItemById(1).SuggestUnlockAreaRate * 1f / 100;
            var buildingId = GetNoBuildBuildingCfgIdByPriority(PlayerModel.PlayerData);

            if (UnlockAreaUseRate(PlayerModel.PlayerData) >= canGoRate)
            {
                if (unlockAreaMinId != int.MaxValue)
                {
                    var area = CityModelView.GetLockAreaModelViewById(unlockAreaMinId);
                    if (area != null)
                    {
                        area.SetSelect(true);
                    }
                }
                else
                {
                    // A TypeId of 0 marks the empty BuildingInfo returned when no building
                    // qualifies for an upgrade.
                    if (needUpdateBuildingUid.TypeId != 0)
                    {
                        var building = CityModelView.GetBuildingBaseModelViewByUId(needUpdateBuildingUid.BuildingId);
                        if (building != null)
                        {
                            building.SetSelect(true);

                            // The camera is focused on the building's position offset by half its
                            // width along x and minus half its height along z.
                            CameraHeightChangeController.SetFocusObj(building.transform.position + new Vector3(building.Width / 2f, 0, -building.Height / 2f));
                        }
                    }
                    else
                    {
                        MessageBoxManager.Show(new MessageBoxInfo()
                        {
                            Contents = LangUtil.GetString("UI_Warning_Text_Recommendnull", new string[0]),
                        });
                    }

                }
            
            }
            else
            {
                if (buildingId != -1)
                {
                    CODWindowManager.Instance.Open(UiViewEnum.BuildingListView, buildingId, WindowLayer.Window, WindowAni.DefaultOpen);
                }
                else
                {
                    if (needUpdateBuildingUid.TypeId != 0)
                    {
                        var building = CityModelView.GetBuildingBaseModelViewByUId(needUpdateBuildingUid.BuildingId);
                        if (building != null)
                        {
                            building.SetSelect(true);
                            CameraHeightChangeController.SetFocusObj(building.transform.position + new Vector3(building.Width / 2f, 0, -building.Height / 2f));
                        }
                    }
                    else
                    {
                        if (unlockAreaMinId != int.MaxValue)
                        {
                            var area = CityModelView.GetLockAreaModelViewById(unlockAreaMinId);
                            if (area != null)
                            {
                                area.SetSelect(true);
                            }
                        }
                        else
                        {
                            MessageBoxManager.Show(new MessageBoxInfo()
                            {
                                Contents = LangUtil.GetString("UI_Warning_Text_Recommendnull", new string[0]),
                            });
                        }

                    }

                }
            }

        }

        /// <summary>
        /// Among the locked areas that are not yet unlocked and pass both unlock checks, returns
        /// the smallest id. Returns int.MaxValue when none qualifies, which GotoRecommandArea
        /// treats as no area.
        /// </summary>
        public int GetCanUnlockAreaMinId(PlayerData playerdata)
        {
            int unlockAreaMinId = Int32.MaxValue;
            foreach (var areaId in playerdata.LockAreaHashSet)
            {
                var isCanUnlock = !AreaManager.IsAreaUnlocked(playerdata, areaId) &&
                                  AreaManager.IsUnlockAreaVaild(playerdata, areaId) &&
                                  AreaManager.CheckUnlockAreaMaxCount(playerdata);
                if (isCanUnlock && unlockAreaMinId > areaId)
                {
                    unlockAreaMinId = areaId;
                }
            }

            return unlockAreaMinId;
        }




        /// <summary>
        /// this Building isn't upgrade from other building. can only build one
        /// </summary>
        /// <returns>If here don't have can be build Building return -1</returns>
        public int GetNoBuildBuildingCfgIdByPriority(PlayerData playerData)
        {
            int id = -1;
            var priority = -1;
            var gdsBuildings = GdsManager.Instance.GetGds<GdsBuildingBasic>().GetAllItem().Values;

            foreach (var buildingBasic in gdsBuildings)
            {
                if (buildingBasic.Decoration != 0)
                    continue;
                var isHaveType = playerData.BuildingDic.Values.Any(buildingInfo => buildingInfo.TypeId == buildingBasic.TypeId);
                if (!isHaveType)
                {
                    if (!BuildingManager.CheckBuildingTypeIdValid(playerData, buildingBasic.TypeId))
                    {
                        continue;
                    }

                    if (priority < buildingBasic.Priority)
                    {
                        priority = buildingBasic.Priority;
                        id = buildingBasic.TypeId;
                    }
                }
            }

            return id;
        }


        /// <summary>
        /// this Buiding has some building from it,you have to upgrade it.
        /// </summary>
        public BuildingInfo GetNeedUpdateBuildingUidByPriority(PlayerData playerData)
        {
            int lowestLv = Int32.MaxValue;

            var priority = -1;

            var buildingInfosWithLowestLv = new List<BuildingInfo>();
            foreach (var buildingInfo in playerData.BuildingDic.Values)
            {
                if (buildingInfo.IsUpgrade)
                    continue;

                var nextLevel = buildingInfo.Level + 1;
                if (!BuildingManager.CheckMaxLevel(buildingInfo.TypeId, nextLevel) || !BuildingManager.CheckFrontBuilding(playerData, buildingInfo.TypeId, nextLevel))
                {
                    continue;
                }

                var buildingBasic = GdsManager.Instance.GetGds<GdsBuildingBasic>().GetItemById(buildingInfo.TypeId);
                if (buildingBasic.Decoration != 0)
                    continue;
                // Candidates are added each time the running minimum drops or ties, so earlier
                // higher-level entries can remain. For levels 5, 3, 3, 4 the list becomes 5, 3, 3.
                if (lowestLv >= buildingInfo.Level)
                {
                    lowestLv = buildingInfo.Level;
                    buildingInfosWithLowestLv.Add(buildingInfo);
                }

            }

            var buildingsInfos = new List<BuildingInfo>();
            // Keeps only entries at the final lowest level, so the example above is reduced to the
            // two level-3 buildings.
            foreach (var buildingInfo in buildingInfosWithLowestLv)
            {
                if (buildingInfo.Level <= lowestLv)
                {
                    buildingsInfos.Add(buildingInfo);
                }
            }

            var needUpgradeBuildingInfo = new BuildingInfo();
            foreach (var b in buildingsInfos)
            {
                var buildingBasic = GdsManager.Instance.GetGds<GdsBuildingBasic>().GetItemById(b.TypeId);
                // Strict comparison keeps the first building among equal priorities.
                if (priority < buildingBasic.Priority)
                {
                    priority = buildingBasic.Priority;
                    needUpgradeBuildingInfo = b;
                }
            }

            return needUpgradeBuildingInfo;
        }

        /// <summary>
        /// Returns the footprint of placed buildings divided by the total tile area of unlocked
        /// areas. Two 10x10 areas with 60 tiles of buildings give 60/200 = 0.3.
        /// </summary>
        public float UnlockAreaUseRate(PlayerData playerdata)
        {

            float allSize = 0;
            float useNonDecoreSize = 0;
            //累计本城市扩具有的大小
            foreach (var areaId in playerdata.UnlockAreaHashSet)
            {
                var t = CityTileMapData.LockAreaProperties[areaId];
                var areaWdith = int.Parse(t["Width"]);
                var areaHeaight = int.Parse(t["Height"]);
                allSize += areaWdith * areaHeaight;
            }

            //累计主场景上训有的大小
            foreach (var building in playerdata.BuildingDic.Values)
            {
                // Buildings at the package position on both X and Z are treated as not placed and
                // do not count toward used space.
                if (building.Position.X == ClientSyncConsts.Building.PackageDecorationPosition && building.Position.Z == ClientSyncConsts.Building.PackageDecorationPosition)
                {
                    continue;
                }

                var buildingBasic = GdsManager.Instance.GetGds<GdsBuildingBasic>().GetItemById(building.TypeId);
                useNonDecoreSize += buildingBasic.ModelAreaX * buildingBasic.ModelAreaY;
            }

            return useNonDecoreSize / allSize;
        }
    }
}
