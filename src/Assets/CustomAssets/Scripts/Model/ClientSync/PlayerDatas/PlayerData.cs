/*
 * Keeps the client-side copy of one player's state, built from server pushes and local actions:
 * city areas, troops and training queues, buildings and out-buildings, resources, tasks,
 * commissions, weapons, heroes, hospital queues, items, marches, map marks and activity messages.
 * Push handlers parse protobuf bytes and either merge the result into private dictionaries or
 * replace whole collections. They then post change events through FunUtil.SafePostEvent so
 * listeners can react. The server sends only total and passed time for timed entries, so handlers
 * turn these into absolute StartTime and EndTime against the UpdateTime clock, which
 * NormalUpdateState advances and which must be current before a push is applied.
 * GetNextInternalEvent scans those end times for the earliest local completion due by a given
 * time, and many lookups read GdsManager config tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Assets.CustomAssets.Scripts.Model.ClientSync.City.CityMap;
using Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Tip;
using Google.Protobuf;
using Google.Protobuf.Collections;
using Com.Albetro.Cod.Protocol;
using Newtonsoft.Json;
using UFramework;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas
{
    /// <summary>
    /// One instance per player. The static members (AreaInfoPushUpdateAction, CenterCoord,
    /// SelfWorldPointData and the hospital building cache) are shared by every instance.
    /// </summary>
    public class PlayerData
    {
        /// <summary>
        /// 单个区域推送更新事件回调
        /// </summary>
        public static Action<UnlockingAreaInfo> AreaInfoPushUpdateAction;

        /// <summary>
        /// Clock base for every derived time in this class: handlers set EndTime = UpdateTime +
        /// TotalTime - PassTime and StartTime = EndTime - TotalTime. With UpdateTime 1,000,000,
        /// TotalTime 60,000 and PassTime 15,000, EndTime is 1,045,000 and StartTime 985,000.
        /// NormalUpdateState is the member here that sets it.
        /// </summary>
        public long UpdateTime;
        public bool IsFirstOpen;
        public int GuideId;
        public int PlayerShopRefreshNum;
        public long PlayerShopRefreshCDTime;
        /// <summary>
        /// Replaced as a whole by OnCumulateLoginInfoUpdate.
        /// </summary>
        public CumulateLoginInfo DailyLoginData;

        /// <summary>
        /// Set by the first RefreshPlayerInfo call and merged into by later ones. Members that
        /// write into it, such as SetPlayerName, OnPlayerInfoUpdate, OnResourceUpdate, AddResource
        /// and CostResource, need it to be non-null first.
        /// </summary>
        private ResPlayerInfo _playerinfo;
        /// <summary>
        /// Area ids whose unlock has finished; being a set, a repeated id is held once.
        /// </summary>
        private readonly HashSet<int> _unlockAreaHashSet = new HashSet<int>();
        /// <summary>
        /// In-progress unlocks keyed by UnlockAreaId, each holding EndTime and StartTime derived
        /// from UpdateTime. UpdateUnlockingAreaInfo moves an area from here into _unlockAreaHashSet
        /// once its EndTime is reached.
        /// </summary>
        private readonly Dictionary<int, UnlockingAreaInfo> _unlockingAreaDic = new Dictionary<int, UnlockingAreaInfo>();
        /// <summary>
        /// Owned troops keyed by ArmsId. SetArmyData clears this instance and swaps in a new one,
        /// so a dictionary taken from ArmyDic earlier ends up empty rather than refilled.
        /// </summary>
        private Dictionary<int, ArmyInfo> _armyDic = new Dictionary<int, ArmyInfo>();
        /// <summary>
        /// Training queues keyed by queue Id. A queue can sit under a placeholder id until
        /// UpdateArmyQueueInfo(simulateId, ...) swaps it for the server queue.
        /// </summary>
        private Dictionary<long, ArmyQueue> _armyQueueDic = new Dictionary<long, ArmyQueue>();
        /// <summary>
        /// Buildings keyed by BuildingId. OnBuildingInfoUpdate and UpdateBuildingInfo drop a
        /// building that shares an X/Z tile with a newly seen id; SetBuildingData does not.
        /// </summary>
        private Dictionary<long, BuildingInfo> _buildingDic = new Dictionary<long, BuildingInfo>();
        /// <summary>
        /// Out-building stacks keyed by UId. SubOutBuilding removes a stack once its Count reaches
        /// zero, and UpdateOutBuildingInfo removes one on a zero-count update.
        /// </summary>
        private Dictionary<long, OutBuildingInfo> _outBuildingDic= new Dictionary<long,OutBuildingInfo>();
        /// <summary>
        /// Saved formations taken from the login message. GetFormationByIdAndType and SaveFormation
        /// read and edit this list in place, so RefreshPlayerInfo has to run before either is
        /// called.
        /// </summary>
        private RepeatedField<RectInfoList> _playerSaveFormation;
        /// <summary>
        /// Static cache for GetHospitalBuild, shared by every PlayerData. Once a building is found
        /// it is returned on later calls without looking at _buildingDic again; while it is null,
        /// each call searches again.
        /// </summary>
        private static BuildingInfo _buildHospitalMax = null;

        /// <summary>
        /// Static and shared across instances; no member of this class assigns CenterCoord or
        /// SelfWorldPointData.
        /// </summary>
        public static TilePoint CenterCoord;
        public static TilePointData SelfWorldPointData;
        public List<SyncEventData> SyncEventDataList = new List<SyncEventData>();

        public FormationType BattleFormationType;

        /// <summary>
        /// Subscribes to GdsManager.GdsInitFinish so that CommanderSkillList is filled once the
        /// config tables load; until then the list is empty. FromJson goes through Json.NET, which
        /// also runs this constructor.
        /// </summary>
        public PlayerData()
        {
            CommanderSkillList = new Dictionary<int, PVESkillList>();
            GdsManager.GdsInitFinish += OnGdsInitFinish;
        }

        public HashSet<int> UnlockAreaHashSet
        {
            get { return _unlockAreaHashSet; }
        }

        public Dictionary<int, UnlockingAreaInfo> UnlockingAreaDic
        {
            get { return _unlockingAreaDic; }
        }

        /// <summary>
        /// Full area sync: both collections are replaced, unlocked areas first. UpdateTime should
        /// already match the push, because the in-progress end times are computed from it.
        /// </summary>
        public void InitAreaInfo(byte[] data)
        {
            PushAreaList pa = PushAreaList.Parser.ParseFrom(data);
            SetUnlockAreaList(pa.UnlockedAreaList);
            SetUnlockingAreaList(pa.UnlockingAreaList);
        }

        public void OnAreaUnlockingInfoUpdate(byte[] data)
        {
            PushUnlockingAreaInfo paui = PushUnlockingAreaInfo.Parser.ParseFrom(data);
            // Anchors the end to the local clock. TotalTime 600,000 and PassTime 100,000 at
            // UpdateTime 2,000,000 give EndTime 2,500,000 and StartTime 1,900,000.
            paui.AreaInfo.EndTime = UpdateTime + paui.AreaInfo.TotalTime - paui.AreaInfo.PassTime;
            paui.AreaInfo.StartTime = paui.AreaInfo.EndTime - paui.AreaInfo.TotalTime;

            // Stored even when the new EndTime has already passed. Unlike UpdateUnlockingAreaInfo,
            // this path posts no begin, speed-up or finish event, only the static
            // AreaInfoPushUpdateAction.
            _unlockingAreaDic[paui.AreaInfo.UnlockAreaId] = paui.AreaInfo;

            FunUtil.SafePostEvent(AreaInfoPushUpdateAction, paui.AreaInfo);
        }

        /// <summary>
        /// Replaces the unlocked set with the pushed ids and passes each to
        /// CityTileMapData.UpdateLockTileData in list order. An id listed twice is stored once but
        /// passed to the tile update twice.
        /// </summary>
        public void SetUnlockAreaList(RepeatedField<int> unlockAreaList)
        {
            _unlockAreaHashSet.Clear();

            foreach (int area in unlockAreaList)
            {
                _unlockAreaHashSet.Add(area);
                CityTileMapData.UpdateLockTileData(area);
            }
        }

        /// <summary>
        /// Replaces the in-progress unlocks and derives each one's times. Dictionary.Add means two
        /// entries with the same UnlockAreaId in one push throw ArgumentException and leave the
        /// dictionary partly filled.
        /// </summary>
        public void SetUnlockingAreaList(RepeatedField<UnlockingAreaInfo> unlockingAreaList)
        {
            _unlockingAreaDic.Clear();

            foreach (var unlockingAreaInfo in unlockingAreaList)
            {
                unlockingAreaInfo.EndTime = UpdateTime + unlockingAreaInfo.TotalTime -
                                            unlockingAreaInfo.PassTime;
                unlockingAreaInfo.StartTime = unlockingAreaInfo.EndTime - unlockingAreaInfo.TotalTime;

                _unlockingAreaDic.Add(unlockingAreaInfo.UnlockAreaId, unlockingAreaInfo);
            }
        }

        /// <summary>
        /// Adds an area only once, so the tile update runs once per id across calls; a repeat call
        /// changes nothing.
        /// </summary>
        public void AddUnlockArea(int areaId)
        {
            if (!_unlockAreaHashSet.Contains(areaId))
            {
                _unlockAreaHashSet.Add(areaId);
                CityTileMapData.UpdateLockTileData(areaId);
            }
        }

        /// <summary>
        /// Inserts or overwrites without deriving times or posting events, so the caller must
        /// supply EndTime and StartTime already set.
        /// </summary>
        public void AddUnlockingArea(UnlockingAreaInfo unlockingAreaInfo)
        {
            _unlockingAreaDic[unlockingAreaInfo.UnlockAreaId] = unlockingAreaInfo;
        }

        public bool HasUnlockArea(int areaId)
        {
            return _unlockAreaHashSet.Contains(areaId);
        }

        public bool HasUnlockingArea(int areaId)
        {
            return _unlockingAreaDic.ContainsKey(areaId);
        }

        /// <summary>
        /// Counts finished and in-progress unlocks together. GetAreaCountCondition adds one to this
        /// to look up the requirement for the next area.
        /// </summary>
        public int GetCurUnlockAreaCount()
        {
            return _unlockAreaHashSet.Count + _unlockingAreaDic.Count;
        }

        /// <summary>
        /// Uses the derived EndTime to decide whether the unlock is still running. When EndTime
        /// &gt; UpdateTime, an unseen area posts AreaUnlockingBeginAction, a known area whose
        /// EndTime moved earlier posts AreaUnlockingSpeedUpAction, and the entry is stored.
        /// Otherwise the area is treated as finished, moved to the unlocked set, and announced. For
        /// example, TotalTime 500 with PassTime 500 gives EndTime equal to UpdateTime, which takes
        /// the finished path.
        /// </summary>
        public void UpdateUnlockingAreaInfo(UnlockingAreaInfo unlockingAreaInfo)
        {
            unlockingAreaInfo.EndTime = UpdateTime + unlockingAreaInfo.TotalTime - unlockingAreaInfo.PassTime;
            unlockingAreaInfo.StartTime = unlockingAreaInfo.EndTime - unlockingAreaInfo.TotalTime;

            if (unlockingAreaInfo.EndTime > UpdateTime)
            {
                if (!_unlockingAreaDic.ContainsKey(unlockingAreaInfo.UnlockAreaId))
                {
                    FunUtil.SafePostEvent(EventHelper.AreaUnlockingBeginAction, unlockingAreaInfo);
                }
                else if (unlockingAreaInfo.EndTime < _unlockingAreaDic[unlockingAreaInfo.UnlockAreaId].EndTime)
                {
                    FunUtil.SafePostEvent(EventHelper.AreaUnlockingSpeedUpAction, unlockingAreaInfo);
                }

                // The overwrite comes after the comparison above, which needs the stored EndTime.
                // A later or equal EndTime is stored without any event.
                _unlockingAreaDic[unlockingAreaInfo.UnlockAreaId] = unlockingAreaInfo;
            }
            else
            {
                // Finish is posted before the collections change, so its listeners still see the
                // area as unlocking. AreaUnlockedAction comes after AddUnlockArea, when
                // HasUnlockArea already returns true.
                FunUtil.SafePostEvent(EventHelper.AreaUnlockingFinishAction, unlockingAreaInfo);

                if (_unlockingAreaDic.ContainsKey(unlockingAreaInfo.UnlockAreaId))
                {
                    _unlockingAreaDic.Remove(unlockingAreaInfo.UnlockAreaId);
                }

                AddUnlockArea(unlockingAreaInfo.UnlockAreaId);
                FunUtil.SafePostEvent(EventHelper.AreaUnlockedAction, unlockingAreaInfo.UnlockAreaId);
            }
        }

        /// <summary>
        /// Builds a new set on every read: every area id in the GdsAreaUnlcok table minus those
        /// unlocked or unlocking. Table ids {1,2,3,4} with unlocked {1} and unlocking {3} yield
        /// {2,4}.
        /// </summary>
        public HashSet<int> LockAreaHashSet
        {
            get
            {
                Dictionary<int, AreaUnlcok>.KeyCollection cityUnlockIds =
                    GdsManager.Instance.GetGds<GdsAreaUnlcok>().GetAllItem().Keys;

                var lockAreaHashSet = new HashSet<int>();
                foreach (int id in cityUnlockIds)
                {
                    if (!UnlockAreaHashSet.Contains(id) &&
                        !UnlockingAreaDic.ContainsKey(id))
                    {
                        lockAreaHashSet.Add(id);
                    }
                }

                return lockAreaHashSet;
            }
        }

        /// <summary>
        /// Looks up the GdsAreaCount row for the next area number and splits its UnlockValue at ';'
        /// into a type id and a level. With 3 areas unlocked and 1 unlocking the row is 5, and a
        /// value of "201;7" gives reqUnlockTypeId 201 and reqUnlockLevel 7. Both outputs stay -1
        /// when no row exists.
        /// </summary>
        public void GetAreaCountCondition(out int reqUnlockTypeId, out int reqUnlockLevel)
        {
            int curAreaCount = GetCurUnlockAreaCount() + 1;
            AreaCount areaCount = GdsManager.Instance.GetGds<GdsAreaCount>().GetItemById(curAreaCount);
            reqUnlockLevel = -1;
            reqUnlockTypeId = -1;
            if (areaCount != null)
            {
                string[] tempStr = areaCount.UnlockValue.Split(new[] {';'});
                reqUnlockTypeId = int.Parse(tempStr[0]);
                reqUnlockLevel = int.Parse(tempStr[1]);
            }
        }

        public Dictionary<int, ArmyInfo> ArmyDic
        {
            get { return _armyDic; }
        }

        public Dictionary<long, ArmyQueue> ArmyQueueDic
        {
            get { return _armyQueueDic; }
        }

        /// <summary>
        /// Full army sync: troops first, then queues, each replacing its whole collection.
        /// </summary>
        public void OnReceivePushArms(byte[] data)
        {
            PushArms pa = PushArms.Parser.ParseFrom(data);
            SetArmyData(pa.ArmsInfo);
            SetArmyQueueData(pa.ArmsQueue);
        }

        /// <summary>
        /// Clear empties the old dictionary before the one built by ToDictionary takes its place,
        /// so anyone still holding the old ArmyDic sees it empty. ToDictionary throws on a repeated
        /// ArmsId. InitArmyListAction carries the new dictionary, and ArmyDataUpdateAction follows.
        /// </summary>
        public void SetArmyData(RepeatedField<ArmyInfo> armyList)
        {
            _armyDic.Clear();
            _armyDic = armyList.ToDictionary(p => p.ArmsId, p => p);
            FunUtil.SafePostEvent(EventHelper.InitArmyListAction, _armyDic);
            FunUtil.SafePostEvent(EventHelper.ArmyDataUpdateAction);
        }

        /// <summary>
        /// Derives StartTime and EndTime for each queue and stamps it with UpdateTime.
        /// GetNextTrainningInternalEvent adds SingleTime to that stamp to find the next single-unit
        /// finish. Unlike the troop dictionary, this instance is kept and refilled.
        /// </summary>
        public void SetArmyQueueData(RepeatedField<ArmyQueue> armyQueueList)
        {
            _armyQueueDic.Clear();
            foreach (var armyQueue in armyQueueList)
            {
                armyQueue.EndTime = UpdateTime + armyQueue.TotalTime - armyQueue.PassTime;
                armyQueue.StartTime = armyQueue.EndTime - armyQueue.TotalTime;
                armyQueue.UpdateTime = UpdateTime;

                _armyQueueDic.Add(armyQueue.Id, armyQueue);
            }

            FunUtil.SafePostEvent(EventHelper.InitArmyQueueListAction, _armyQueueDic);
        }

        /// <summary>
        /// Checks the GdsArmsData Type of every owned ArmsId. An entry counts even when its Count
        /// is 0, and ids missing from the table are skipped.
        /// </summary>
        public bool HasArmyByType(int armyTypeId)
        {
            foreach (var kv in ArmyDic)
            {
                ArmsData item = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(kv.Key);
                if (item != null && item.Type == armyTypeId)
                {
                    return true;
                }
            }

            return false;
        }

        public ArmyInfo GetArmyInfoByArmsId(int armyid)
        {
            if (_armyDic.ContainsKey(armyid))
            {
                return _armyDic[armyid];
            }

            return null;
        }

        /// <summary>
        /// Adds to an existing stack or creates one. The count is not range-checked, so a negative
        /// value lowers the stack.
        /// </summary>
        public void AddArmy(int armyId, int count)
        {
            if (_armyDic.ContainsKey(armyId))
            {
                _armyDic[armyId].Count += count;
            }
            else
            {
                ArmyInfo v = new ArmyInfo();
                v.ArmsId = armyId;
                v.Count = count;
                _armyDic[armyId] = v;
            }

            FunUtil.SafePostEvent(EventHelper.ArmyDataUpdateAction);
        }

        /// <summary>
        /// Replaces the whole entry for that ArmsId rather than adding to its count.
        /// </summary>
        public void UpdateArmyInfo(ArmyInfo armyInfo)
        {
            _armyDic[armyInfo.ArmsId] = armyInfo;
            FunUtil.SafePostEvent(EventHelper.ArmyDataUpdateAction);
        }

        /// <summary>
        /// Replaces each entry, then posts a single ArmyDataUpdateAction for the whole batch.
        /// </summary>
        public void UpdateArmyInfo(RepeatedField<ArmyInfo> armyInfos)
        {
            foreach (var armyInfo in armyInfos)
            {
                _armyDic[armyInfo.ArmsId] = armyInfo;
            }

            FunUtil.SafePostEvent(EventHelper.ArmyDataUpdateAction);
        }

        public ArmyInfo GetArmsDataById(int id)
        {
            return _armyDic.ContainsKey(id) ? _armyDic[id] : null;
        }

        /// <summary>
        /// Calls ArmyManager.UpdateArmyQueueStatus once per host building, for the first queue of
        /// that building met in dictionary order. The loop runs over protobuf copies in a separate
        /// map, so _armyQueueDic itself is not being enumerated while ArmyManager runs. The entry
        /// passed on is still the live one from _armyQueueDic. AddResource and OnItemUpdate both
        /// end by calling this.
        /// </summary>
        public void UpdateAllArmyQueueStatus()
        {
            List<long> list = new List<long>();
            Dictionary<long, ArmyQueue> map = new Dictionary<long, ArmyQueue>();

            foreach (ArmyQueue armyQueue in _armyQueueDic.Values)
            {
                ArmyQueue temp = new ArmyQueue(armyQueue);
                map.Add(temp.Id, temp);
            }

            foreach (ArmyQueue armyQueueInfo in map.Values)
            {
                if (list.Contains(armyQueueInfo.HostBuildingUid))
                {
                    continue;
                }

                list.Add(armyQueueInfo.HostBuildingUid);

                ArmyManager.UpdateArmyQueueStatus(this, _armyQueueDic[armyQueueInfo.Id]);
            }

            map.Clear();
        }

        /// <summary>
        /// Applies one queue update; times are re-derived only for Training queues. For a known id,
        /// status 0 removes the queue, posts ArmyQueueFinishedAction, and either passes the next
        /// queue of the same building to ArmyManager or clears the building's work status when none
        /// remain. Training replaces the queue and posts ArmyQueueStatusChangedAction, and any
        /// other status replaces it silently. An unknown id is added and posts
        /// ArmyQueueAddedAction.
        /// </summary>
        public void UpdateArmyQueueInfo(ArmyQueue armyQueueInfo)
        {
            if (armyQueueInfo.Status == ArmyQueue.Types.ArmyQueueStatus.Training)
            {
                armyQueueInfo.EndTime = UpdateTime + armyQueueInfo.TotalTime - armyQueueInfo.PassTime;
                armyQueueInfo.StartTime = armyQueueInfo.EndTime - armyQueueInfo.TotalTime;
            }

            if (_armyQueueDic.ContainsKey(armyQueueInfo.Id))
            {
                if ((int) armyQueueInfo.Status == 0)
                {
                    _armyQueueDic.Remove(armyQueueInfo.Id);
                    FunUtil.SafePostEvent(EventHelper.ArmyQueueFinishedAction, armyQueueInfo);

                    //训练结束，同主建筑下队列里第一个训练状态
                    List<ArmyQueue> queues = GetArmyQueueListFromBuildingUid(armyQueueInfo.HostBuildingUid);
                    // The list puts Training queues first, then orders by EndTime, so only its
                    // head is passed to ArmyManager before the break.
                    foreach (ArmyQueue armyQueue in queues)
                    {
                        ArmyManager.UpdateArmyQueueStatus(this, armyQueue);
                        break;
                    }

                    // queues was built after the removal, so an empty list means the host
                    // building has nothing left to train.
                    if (queues.Count == 0)
                    {
                        ArmyManager.SetHostBuildingWorkStatus(this, armyQueueInfo.HostBuildingUid, false);
                    }
                }
                else if (armyQueueInfo.Status == ArmyQueue.Types.ArmyQueueStatus.Training)
                {
                    _armyQueueDic[armyQueueInfo.Id] = armyQueueInfo;
                    FunUtil.SafePostEvent(EventHelper.ArmyQueueStatusChangedAction, armyQueueInfo);
                }
                else
                {
                    _armyQueueDic[armyQueueInfo.Id] = armyQueueInfo;
                }
            }
            else
            {
                _armyQueueDic[armyQueueInfo.Id] = armyQueueInfo;
                FunUtil.SafePostEvent(EventHelper.ArmyQueueAddedAction, armyQueueInfo); //训练增加
            }
        }

        /// <summary>
        /// Swaps a placeholder queue held under simulateId for the server queue, stamping
        /// UpdateTime before the normal update runs. The placeholder is already gone at that point,
        /// so a server Id not yet stored takes the added path and posts ArmyQueueAddedAction.
        /// Nothing happens when simulateId is not present.
        /// </summary>
        public void UpdateArmyQueueInfo(long simulateId, ArmyQueue armyQueueInfo)
        {
            if (_armyQueueDic.ContainsKey(simulateId))
            {
                _armyQueueDic.Remove(simulateId);
                armyQueueInfo.UpdateTime = UpdateTime;

                UpdateArmyQueueInfo(armyQueueInfo);
            }
        }

        /// <summary>
        /// Counts queues of every status on the building, including ones not yet training.
        /// </summary>
        public int GetCurTrainQueueCountFromBuildingUid(long buildingUid)
        {
            return _armyQueueDic.Values.Count(armyQueueInfo => armyQueueInfo.HostBuildingUid == buildingUid);
        }

        /// <summary>
        /// Returns the first Training queue on the building in dictionary order, or null.
        /// </summary>
        public ArmyQueue GetTrainingArmyQueueFromBuildingUid(long buildingUid)
        {
            foreach (ArmyQueue armyQueue in _armyQueueDic.Values)
            {
                if (armyQueue.HostBuildingUid == buildingUid &&
                    armyQueue.Status == ArmyQueue.Types.ArmyQueueStatus.Training)
                {
                    return armyQueue;
                }
            }

            return null;
        }

        /// <summary>
        /// Sorts by EndTime ascending and then sorts again to move Training entries forward.
        /// The second comparer also orders by EndTime, so that order survives the unstable
        /// List.Sort.
        /// </summary>
        public List<ArmyQueue> GetArmyQueueListFromBuildingUid(long buildingUid)
        {
            List<ArmyQueue> queueList = new List<ArmyQueue>();

            foreach (ArmyQueue armyQueue in _armyQueueDic.Values)
            {
                if (armyQueue.HostBuildingUid == buildingUid)
                {
                    queueList.Add(armyQueue);
                }
            }

            queueList.Sort((x, y) =>
            {
                if (x.EndTime > y.EndTime)
                {
                    return 1;
                }
                else if (x.EndTime < y.EndTime)
                {
                    return -1;
                }

                return 0;
            });

            queueList.Sort((x, y) =>
            {
                bool xTraining = x.Status == ArmyQueue.Types.ArmyQueueStatus.Training;
                bool yTraining = y.Status == ArmyQueue.Types.ArmyQueueStatus.Training;
                if (xTraining != yTraining)
                {
                    return xTraining ? -1 : 1;
                }

                return x.EndTime.CompareTo(y.EndTime);
            });

            return queueList;
        }

        public ArmyQueue GetArmyQueueFromQueueId(long queueId)
        {
            if (_armyQueueDic.ContainsKey(queueId))
            {
                return _armyQueueDic[queueId];
            }

            return null;
        }

        /// <summary>
        /// Only queues that are not Training can be cancelled; an unknown id returns false.
        /// </summary>
        public bool IsArmyQueueCanCancel(long queueId)
        {
            if (_armyQueueDic.ContainsKey(queueId))
            {
                return _armyQueueDic[queueId].Status != ArmyQueue.Types.ArmyQueueStatus.Training;
            }

            return false;
        }

        /// <summary>
        /// Removes the queue locally only. No resources are returned and no other queue is promoted
        /// by this method, and the event carries no payload.
        /// </summary>
        public void CancelArmyTrainQueue(long queueId)
        {
            if (_armyQueueDic.ContainsKey(queueId))
            {
                _armyQueueDic.Remove(queueId);
                FunUtil.SafePostEvent(EventHelper.ArmyQueueCanceledAction);
            }
        }

        public Dictionary<long, BuildingInfo> BuildingDic
        {
            get { return _buildingDic; }
        }

        public Dictionary<long, OutBuildingInfo> OutBuildingDic
        {
            get { return _outBuildingDic; }
        }

        /// <summary>
        /// Counts stacks flagged IsNew == 1, which OnOutBuildingInfoUpdate sets for unseen UIds.
        /// UpdateNewGet adds this to the badge total.
        /// </summary>
        public int GetNewOutBuildingCount()
        {
            int count = 0;
            if (OutBuildingDic != null)
                foreach (KeyValuePair<long, OutBuildingInfo> item in OutBuildingDic)
                {
                    if (item.Value.IsNew == 1)
                        count++;
                }

            return count;
        }

        /// <summary>
        /// 获得所有装饰的建筑
        /// </summary>
        public Dictionary<long, BuildingInfo> AllDecorationBuildingDic
        {
            // Builds a new dictionary on each read of every building whose GdsBuildingBasic row
            // has a non-zero Decoration, whether placed on the map or kept in the pack.
            get
            {
                Dictionary<long, BuildingInfo> decotationBuildingDic = new Dictionary<long, BuildingInfo>();
                foreach (KeyValuePair<long, BuildingInfo> buildingInfo in _buildingDic)
                {
                    BuildingBasic basic =
                        GdsManager.Instance.GetGds<GdsBuildingBasic>().GetItemById(buildingInfo.Value.TypeId);
                    if (basic.Decoration != 0)
                    {
                        decotationBuildingDic[buildingInfo.Key] = buildingInfo.Value;
                    }
                }

                return decotationBuildingDic;
            }
        }

        /// <summary>
        /// 获得镶嵌物建筑
        /// </summary>
        public Dictionary<long, BuildingInfo> PackageDecorationBuildingDic
        {
            // Keeps decorations whose X and Z both equal PackageDecorationPosition. Of the three
            // decoration lists, this is the one that skips buildings with no GdsBuildingBasic row.
            get
            {
                Dictionary<long, BuildingInfo> decotationBuildingDic = new Dictionary<long, BuildingInfo>();
                foreach (KeyValuePair<long, BuildingInfo> buildingInfo in _buildingDic)
                {
                    BuildingBasic basic =
                        GdsManager.Instance.GetGds<GdsBuildingBasic>().GetItemById(buildingInfo.Value.TypeId);
                    if (basic != null && basic.Decoration != 0 && buildingInfo.Value.Position.X == ClientSyncConsts.Building.PackageDecorationPosition &&
                        buildingInfo.Value.Position.Z == ClientSyncConsts.Building.PackageDecorationPosition)
                    {
                        decotationBuildingDic[buildingInfo.Key] = buildingInfo.Value;
                    }
                }

                return decotationBuildingDic;
            }
        }

        /// <summary>
        /// 获得已装饰在地图上的建筑
        /// </summary>
        public Dictionary<long, BuildingInfo> OnShowDecorationBuildingDic
        {
            // Keeps decorations where neither X nor Z equals PackageDecorationPosition. A building
            // with only one coordinate at that value therefore lands in neither this list nor the
            // pack list.
            get
            {
                Dictionary<long, BuildingInfo> decotationBuildingDic = new Dictionary<long, BuildingInfo>();
                foreach (KeyValuePair<long, BuildingInfo> buildingInfo in _buildingDic)
                {
                    BuildingBasic basic =
                        GdsManager.Instance.GetGds<GdsBuildingBasic>().GetItemById(buildingInfo.Value.TypeId);
                    if (basic.Decoration != 0 && buildingInfo.Value.Position.X != ClientSyncConsts.Building.PackageDecorationPosition &&
                        buildingInfo.Value.Position.Z != ClientSyncConsts.Building.PackageDecorationPosition)
                    {
                        decotationBuildingDic[buildingInfo.Key] = buildingInfo.Value;
                    }
                }

                return decotationBuildingDic;
            }
        }

        public List<BuildingInfo> UpgradingBuildingInfoList
        {
            // Returns a new list on each read of the buildings whose IsUpgrade flag is set, in
            // dictionary order.
            get
            {
                List<BuildingInfo> upgradingBuildingInfoList = new List<BuildingInfo>();
                foreach (BuildingInfo buildingInfo in _buildingDic.Values)
                {
                    if (buildingInfo.IsUpgrade)
                    {
                        upgradingBuildingInfoList.Add(buildingInfo);
                    }
                }

                return upgradingBuildingInfoList;
            }
        }

        /// <summary>
        /// Projects stored production forward to updateTime. The elapsed milliseconds are divided
        /// down to seconds, multiplied by the hourly rate and divided by 3600, and the result is
        /// capped at ResourceValueMax. For example, 7,200,000 ms at 360 per hour adds 720. The
        /// stamp advances by the time of the units added, so partial units keep building up.
        /// The long-to-int cast applies only to the elapsed time, so a very old stamp can overflow
        /// it.
        /// </summary>
        public void UpdateResource(long updateTime)
        {
            foreach (KeyValuePair<long, BuildingInfo> keyValuePair in _buildingDic)
            {
                BuildingInfo buildingInfo = keyValuePair.Value;

                if (buildingInfo.BuildingResource != null)
                {
                    int valueAdd = (int) (updateTime - buildingInfo.BuildingResource.ResourceUpdateTime) / 1000 *
                                   buildingInfo.BuildingResource.ValuePerHour / 3600;

                    // A result of 0 or less leaves both the value and the stamp untouched, so a
                    // call made less than one unit's time after the stamp changes nothing. Because
                    // a ValuePerHour of 0 makes valueAdd 0, this check also keeps the division
                    // below from running with a zero divisor.
                    if (valueAdd > 0)
                    {
                        buildingInfo.BuildingResource.ResourceValue += valueAdd;

                        //不能超过资源最大上限
                        buildingInfo.BuildingResource.ResourceValue = Math.Min(
                            buildingInfo.BuildingResource.ResourceValue,
                            buildingInfo.BuildingResource.ResourceValueMax);

                        buildingInfo.BuildingResource.ResourceUpdateTime += (long) valueAdd * 3600000 /
                                                                           buildingInfo.BuildingResource.ValuePerHour;
                    }
                }
            }
        }

        /// <summary>
        /// Applies one pushed building. Times are derived only while it is upgrading. A known id
        /// that gained levels gets CheckUnlockTips first, and an unknown id may displace a building
        /// on the same tile. The building is then stored and BuildingInfoPushUpdateAction posted;
        /// none of the begin, finish or move events that UpdateBuildingInfo posts are sent here.
        /// </summary>
        public void OnBuildingInfoUpdate(byte[] data)
        {
            PushBuildingInfo pbi = PushBuildingInfo.Parser.ParseFrom(data);

            if (pbi != null)
            {
                if (pbi.BuildingInfo.IsUpgrade)
                {
                    pbi.BuildingInfo.EndTime = UpdateTime + pbi.BuildingInfo.TotalTime - pbi.BuildingInfo.PassTime;
                    pbi.BuildingInfo.StartTime = pbi.BuildingInfo.EndTime - pbi.BuildingInfo.TotalTime;
                }

                // A building id that has not been seen before, unless it is kept in the pack at
                // -1,-1, takes the place of whatever building
                // sat on the same X/Z tile, for example a construction placeholder. The last match
                // found wins, and an id of 0 means no match.
                if (!_buildingDic.ContainsKey(pbi.BuildingInfo.BuildingId))
                {
                    long removeId = 0;

                    foreach (KeyValuePair<long, BuildingInfo> keyValuePair in _buildingDic)
                    {
                        if (keyValuePair.Value.Position.X == pbi.BuildingInfo.Position.X &&
                            keyValuePair.Value.Position.Z == pbi.BuildingInfo.Position.Z &&
                            !(pbi.BuildingInfo.Position.X == ClientSyncConsts.Building.PackageDecorationPosition && pbi.BuildingInfo.Position.Z == ClientSyncConsts.Building.PackageDecorationPosition))
                        {
                            removeId = keyValuePair.Key;
                        }
                    }

                    if (removeId != 0)
                    {
                        _buildingDic.Remove(removeId);
                    }
                }
                else
                {
                    //建筑升级, 检测解锁提示
                    if (_buildingDic[pbi.BuildingInfo.BuildingId].Level < pbi.BuildingInfo.Level)
                    {
                        // The comparison reads the stored entry, so this has to run before the
                        // store below. A jump of several levels still checks tips only for the new
                        // level.
                        CheckUnlockTips(pbi.BuildingInfo);
                    }
                }

                _buildingDic[pbi.BuildingInfo.BuildingId] = pbi.BuildingInfo;

                FunUtil.SafePostEvent(EventHelper.BuildingInfoPushUpdateAction, pbi.BuildingInfo);
            }
        }

        /// <summary>
        /// Reads the GdsBuildingLevel row for the building's current level. When UnlockType is
        /// above 0, UnlockIds is split at '|' into entries and each entry at ';' into an id and an
        /// optional level. For example, "3001;2|3005" posts two tips of that type: id 3001 with
        /// Level 2, and id 3005 with Level left unset.
        /// </summary>
        public void CheckUnlockTips(BuildingInfo buildingInfo)
        {
            BuildingLevel buildingLevel = GdsManager.Instance.GetGds<GdsBuildingLevel>()
                .GetItemById(buildingInfo.TypeId, buildingInfo.Level);

            if (buildingLevel.UnlockType > 0)
            {
                // 解锁提示
                var unlockTipsList = new List<UnlockTipInfo>();
                string[] unlockIds = buildingLevel.UnlockIds.Split(new[] {'|'});
                foreach (string unlockId in unlockIds)
                {
                    string[] ids = unlockId.Split(new[] {';'});
                    var tipInfo = new UnlockTipInfo()
                    {
                        UnlockTipType = (UnlockTipType) buildingLevel.UnlockType,
                        UnlockId = int.Parse(ids[0])
                    };

                    if (ids.Length > 1)
                    {
                        tipInfo.Level = int.Parse(ids[1]);
                    }

                    unlockTipsList.Add(tipInfo);
                }

                FunUtil.SafePostEvent(EventHelper.UnlockTipAction, unlockTipsList);
            }
        }

        public void OnBuildingListUpdate(byte[] data)
        {
            PushBuildingList pbi = PushBuildingList.Parser.ParseFrom(data);

            SetBuildingData(pbi.BuildingList);
        }

        /// <summary>
        /// With isLogin the dictionary is emptied first. Otherwise pushed buildings overwrite or
        /// join existing ones and unlisted buildings stay. Times are derived for every building,
        /// upgrading or not, and the same dictionary instance is posted in InitBuildingListAction.
        /// </summary>
        public void SetBuildingData(RepeatedField<BuildingInfo> buildingList, bool isLogin = false)
        {
            if (isLogin) _buildingDic.Clear();

            foreach (var buildingInfo in buildingList)
            {
                buildingInfo.EndTime = UpdateTime + buildingInfo.TotalTime - buildingInfo.PassTime;
                buildingInfo.StartTime = buildingInfo.EndTime - buildingInfo.TotalTime;

                if (_buildingDic.ContainsKey(buildingInfo.BuildingId))
                {
                    _buildingDic[buildingInfo.BuildingId] = buildingInfo;
                }
                else
                {
                    _buildingDic.Add(buildingInfo.BuildingId, buildingInfo);
                }
            }

            FunUtil.SafePostEvent(EventHelper.InitBuildingListAction, _buildingDic);
        }

        /// <summary>
        /// Same swap as SetArmyData: the old dictionary is cleared, then replaced by one keyed by
        /// UId. A repeated UId makes ToDictionary throw.
        /// </summary>
        public void SetOutBuildingData(RepeatedField<OutBuildingInfo> outBuildingList)
        {
            _outBuildingDic.Clear();

            _outBuildingDic = outBuildingList.ToDictionary(p => p.UId, p => p);

            FunUtil.SafePostEvent(EventHelper.InitOutBuildingListAction, _outBuildingDic);
        }

        /// <summary>
        /// 获取建筑物的最高等级
        /// </summary>
        /// <param name="typeId">建筑的类型id</param>
        public int GetBuildingMaxLevelFromTypeId(int typeId)
        {
            // Starts at 0, so a type the player does not own returns 0 and any prerequisite level
            // above 0 counts as unmet.
            int maxLevel = 0;

            foreach (var buildingInfo in _buildingDic.Values)
            {
                if (buildingInfo.TypeId == typeId && buildingInfo.Level > maxLevel)
                {
                    maxLevel = buildingInfo.Level;
                }
            }

            return maxLevel;
        }

        /// <summary>
        /// 获取建筑物的等级
        /// </summary>
        /// <param name="typeId">建筑的类型id</param>
        public int GetBuildingLevelByTypeId(int typeId)
        {
            // Takes the first matching building in dictionary order, not the highest level. For
            // types with several copies, GetBuildingMaxLevelFromTypeId gives the maximum.
            int level = 0;

            foreach (var buildingInfo in _buildingDic.Values)
            {
                if (buildingInfo.TypeId == typeId)
                {
                    level = buildingInfo.Level;
                    break;
                }
            }

            return level;
        }

        /// <summary>
        /// 获取建筑数量
        /// </summary>
        public int GetBuildingCountByTypeId(int typeId)
        {
            return (from buildingInfo in _buildingDic.Values
                where buildingInfo.TypeId == typeId
                select buildingInfo).Count();
        }

        /// <summary>
        /// 获取建筑
        /// </summary>
        public BuildingInfo GetBuildingInfoByTypeId(int typeId)
        {
            return (from buildingInfo in _buildingDic.Values
                where buildingInfo.TypeId == typeId
                select buildingInfo).FirstOrDefault();
        }

        /// <summary>
        /// 获取此时该建筑允许建造的最大数量
        /// </summary>
        public int GetBuildingCurMaxCountByTypeId(int typeId)
        {
            // Defaults to 1 when the type has no limit table. Rows are walked in enumeration
            // order; each row whose prerequisites all hold sets maxCount to its Count, and the
            // first failing row stops the walk. FrontBuildingIds holds entries like "101;5|102;3",
            // so with building 101 at level 6 and 102 at level 2 that row fails. If row A with
            // Count 2 holds and row B with Count 3 fails, the result is 2.
            int maxCount = 1;

            Dictionary<int, BuildingLimit> limitDic =
                GdsManager.Instance.GetGds<GdsBuildingLimit>().GetLimitDicByTypeId(typeId);

            if (limitDic == null)
            {
                return maxCount;
            }

            foreach (KeyValuePair<int, BuildingLimit> limit in limitDic)
            {
                string[] frontIDStr = limit.Value.FrontBuildingIds.Split(new[] {'|'}, StringSplitOptions.RemoveEmptyEntries);
                bool limitStat = true;
                for (int i = 0; i < frontIDStr.Length; i++)
                {
                    string[] strArray1 = frontIDStr[i].Split(new[] {';'});
                    int frontBuildingTypeId = int.Parse(strArray1[0]);
                    int frontBuildingLevel = int.Parse(strArray1[1]);
                    int curMaxLevel = GetBuildingMaxLevelFromTypeId(frontBuildingTypeId);

                    if (curMaxLevel < frontBuildingLevel)
                    {
                        limitStat = false;
                        break;
                    }
                }

                if (!limitStat)
                {
                    break;
                }

                maxCount = limit.Value.Count;
            }

            return maxCount;
        }

        /// <summary>
        /// Finds the first row, in enumeration order, whose Count exceeds currentCount. It returns
        /// that row's unmet prerequisites, keyed by type id with the level needed, paired with the
        /// row's Count. With currentCount 2 and rows of Count 2 and 4, the second row is used. With
        /// no table or no such row, the result is the default pair: a null dictionary and 0.
        /// </summary>
        public KeyValuePair<Dictionary<int, int>, int> GetBuildingLimitInfoByTypeId(int typeId, int currentCount)
        {
            KeyValuePair<Dictionary<int, int>, int> limitInfo = new KeyValuePair<Dictionary<int, int>, int>();

            Dictionary<int, BuildingLimit> limitDic =
                GdsManager.Instance.GetGds<GdsBuildingLimit>().GetLimitDicByTypeId(typeId);

            if (limitDic == null)
            {
                return limitInfo;
            }

            foreach (KeyValuePair<int, BuildingLimit> limit in limitDic)
            {
                Dictionary<int, int> frontBuildDic = new Dictionary<int, int>();
                string[] frontIDStr = limit.Value.FrontBuildingIds.Split(new[] {'|'}, StringSplitOptions.RemoveEmptyEntries);
                if (currentCount < limit.Value.Count)
                {
                    for (int i = 0; i < frontIDStr.Length; i++)
                    {
                        string[] strArray1 = frontIDStr[i].Split(new[] {';'});
                        int frontBuildingTypeId = int.Parse(strArray1[0]);
                        int frontBuildingLevel = int.Parse(strArray1[1]);
                        int curMaxLevel = GetBuildingMaxLevelFromTypeId(frontBuildingTypeId);

                        if (curMaxLevel < frontBuildingLevel)
                        {
                            frontBuildDic.Add(frontBuildingTypeId, frontBuildingLevel);
                        }
                    }

                    limitInfo = new KeyValuePair<Dictionary<int, int>, int>(frontBuildDic, limit.Value.Count);
                    break;
                }
            }

            return limitInfo;
        }

        /// <summary>
        /// Applies one building change and posts events by comparing it with the stored copy. An
        /// unseen id posts BuildingBeginBuildAction while IsUpgrade is set, or
        /// BuildingFinishBuildAction otherwise, and then displaces any building on the same tile. A
        /// known id is checked in order for leaving the pack, entering the pack, and moving or
        /// turning. Only when none of these apply is it checked for upgrade, level and work
        /// changes. Out-building slot events follow, and the new info is stored last.
        /// </summary>
        public void UpdateBuildingInfo(BuildingInfo buildingInfo)
        {
            long removeId = 0;

            bool removeFlag = false;

            if (buildingInfo.IsUpgrade)
            {
                buildingInfo.EndTime = UpdateTime + buildingInfo.TotalTime - buildingInfo.PassTime;
                buildingInfo.StartTime = buildingInfo.EndTime - buildingInfo.TotalTime;
            }

            if (!_buildingDic.ContainsKey(buildingInfo.BuildingId))
            {
                if (buildingInfo.IsUpgrade)
                {
                    FunUtil.SafePostEvent(EventHelper.BuildingBeginBuildAction, buildingInfo);
                }
                else
                {
                    FunUtil.SafePostEvent(EventHelper.BuildingFinishBuildAction, buildingInfo);
                }

                removeFlag = true;
            }
            else
            {
                BuildingInfo oldBuildingInfo = _buildingDic[buildingInfo.BuildingId];

                // Both X and Z must switch between the pack position and real coordinates for the
                // place or pickup event. A change involving only one coordinate falls through to
                // the move check.
                if (oldBuildingInfo.Position.X == ClientSyncConsts.Building.PackageDecorationPosition && oldBuildingInfo.Position.Z == ClientSyncConsts.Building.PackageDecorationPosition &&
                    buildingInfo.Position.X != ClientSyncConsts.Building.PackageDecorationPosition && buildingInfo.Position.Z != ClientSyncConsts.Building.PackageDecorationPosition)
                {
                    FunUtil.SafePostEvent(EventHelper.DecorationBuildingPlaceAction, buildingInfo);
                }
                else if (oldBuildingInfo.Position.X != ClientSyncConsts.Building.PackageDecorationPosition && oldBuildingInfo.Position.Z != ClientSyncConsts.Building.PackageDecorationPosition &&
                         buildingInfo.Position.X == ClientSyncConsts.Building.PackageDecorationPosition && buildingInfo.Position.Z == ClientSyncConsts.Building.PackageDecorationPosition)
                {
                    FunUtil.SafePostEvent(EventHelper.DecorationBuildingPickupAction, buildingInfo);
                }
                else if (oldBuildingInfo.Position.X != buildingInfo.Position.X ||
                         oldBuildingInfo.Position.Z != buildingInfo.Position.Z ||
                         oldBuildingInfo.Direction != buildingInfo.Direction)
                {
                    FunUtil.SafePostEvent(EventHelper.BuildingFinishMoveAction, buildingInfo);
                }
                else
                {
                    // Reached only when position and direction are unchanged. A Level change while
                    // not upgrading is reported as a finished build for level 1 and as a finished
                    // upgrade for higher levels; for example, 3 to 4 posts
                    // BuildingFinishUpgradeAction.
                    if (buildingInfo.IsUpgrade)
                    {
                        if (!oldBuildingInfo.IsUpgrade)
                        {
                            FunUtil.SafePostEvent<BuildingInfo>(EventHelper.BuildingBeginUpgradeAction, buildingInfo);
                        }
                        else if (buildingInfo.EndTime < oldBuildingInfo.EndTime)
                        {
                            FunUtil.SafePostEvent<BuildingInfo>(EventHelper.BuildingSpeedUpAction, buildingInfo);
                        }
                    }
                    else
                    {
                        if (oldBuildingInfo.Level != buildingInfo.Level)
                        {
                            if (buildingInfo.Level == 1)
                            {
                                FunUtil.SafePostEvent<BuildingInfo>(EventHelper.BuildingFinishBuildAction,
                                    buildingInfo);
                            }
                            else
                            {
                                FunUtil.SafePostEvent<BuildingInfo>(EventHelper.BuildingFinishUpgradeAction,
                                    buildingInfo);
                            }
                        }
                    }

                    // BuildingWorkingAction is posted on every update while IsWork is set, not
                    // only when work starts. The end event requires the stored copy to have been
                    // working.
                    if (buildingInfo.IsWork)
                    {
                        FunUtil.SafePostEvent<BuildingInfo>(EventHelper.BuildingWorkingAction, buildingInfo);
                    }
                    else if (!buildingInfo.IsWork && oldBuildingInfo.IsWork)
                    {
                        FunUtil.SafePostEvent<BuildingInfo>(EventHelper.BuildingWorkingEndAction, buildingInfo);
                    }
                }
            }

            // Runs after the events, so the displaced building is gone before the new id is
            // stored. The last same-tile match wins, and an info at the pack position displaces
            // nothing.
            if (removeFlag)
            {
                foreach (KeyValuePair<long, BuildingInfo> keyValuePair in _buildingDic)
                {
                    if (keyValuePair.Value.Position.X == buildingInfo.Position.X &&
                        keyValuePair.Value.Position.Z == buildingInfo.Position.Z &&
                        !(buildingInfo.Position.X == ClientSyncConsts.Building.PackageDecorationPosition && buildingInfo.Position.Z == ClientSyncConsts.Building.PackageDecorationPosition))
                    {
                        removeId = keyValuePair.Key;
                    }
                }

                if (removeId != 0)
                {
                    _buildingDic.Remove(removeId);
                }
            }

            // True only for an id that was stored before this call, so a brand-new building posts
            // no slot events. Slots are read by keys 1 to Count. A larger map posts inset and a
            // smaller one posts removal. Equal sizes post one event per differing slot, with 0
            // meaning empty. For example, slot 2 going from 0 to 5001 posts
            // OutBuildingInsetAction, and going from 5001 to 5002 posts OutBuildingChangeAction.
            if (_buildingDic.ContainsKey(buildingInfo.BuildingId))
            {
                BuildingInfo oldBuildingInfo = _buildingDic[buildingInfo.BuildingId];

                if (buildingInfo.OutBuildings.Count > oldBuildingInfo.OutBuildings.Count)
                {
                    FunUtil.SafePostEvent(EventHelper.OutBuildingInsetAction, buildingInfo);
                }
                else if (buildingInfo.OutBuildings.Count < oldBuildingInfo.OutBuildings.Count)
                {
                    FunUtil.SafePostEvent(EventHelper.OutBuildingRemoveAction, buildingInfo);
                }
                else
                {
                    for (int i = 0; i < buildingInfo.OutBuildings.Count; i++)
                    {
                        if (buildingInfo.OutBuildings[i + 1] != oldBuildingInfo.OutBuildings[i + 1])
                        {
                            if (oldBuildingInfo.OutBuildings[i + 1] == 0)
                            {
                                FunUtil.SafePostEvent(EventHelper.OutBuildingInsetAction, buildingInfo);
                            }
                            else if (buildingInfo.OutBuildings[i + 1] == 0)
                            {
                                FunUtil.SafePostEvent(EventHelper.OutBuildingRemoveAction, buildingInfo);
                            }
                            else
                            {
                                FunUtil.SafePostEvent(EventHelper.OutBuildingChangeAction, buildingInfo);
                            }
                        }
                    }
                }
            }

            _buildingDic[buildingInfo.BuildingId] = buildingInfo;
        }

        public BuildingInfo GetBuildingInfoById(long buildingId)
        {
            if (_buildingDic.ContainsKey(buildingId))
            {
                return _buildingDic[buildingId];
            }

            return null;
        }

        public int GetTypeIdByBuildingId(long buildingId)
        {
            if (_buildingDic.ContainsKey(buildingId))
            {
                return _buildingDic[buildingId].TypeId;
            }

            return -1;
        }

        /// <summary>
        /// Slots are keys of OutBuildings; a missing key and a value of 0 both mean empty. The
        /// building id must exist, since the lookup result is dereferenced directly.
        /// </summary>
        public bool HasOutBuildingInSlot(long buildingUid, int indexId)
        {
            MapField<int, int> outBuilding = GetBuildingInfoById(buildingUid).OutBuildings;

            if (!outBuilding.ContainsKey(indexId))
            {
                return false;
            }

            return outBuilding[indexId] != 0;
        }

        /// <summary>
        /// Slot indices start at 1. An index below that, or a missing slot, yields 0, the same
        /// value an empty slot holds.
        /// </summary>
        public int GetOutBuildingCfgIdBySlot(long buildingUid, int indexId)
        {
            if (indexId < 1)
            {
                return 0;
            }

            MapField<int, int> outBuilding = GetBuildingInfoById(buildingUid).OutBuildings;

            if (!outBuilding.ContainsKey(indexId))
            {
                return 0;
            }

            return outBuilding[indexId];
        }

        /// <summary>
        /// Sums ValuePerHour across every building producing the given type. Buildings without
        /// BuildingResource are skipped, and the result is 0 when none match.
        /// </summary>
        public int GetBuildingResourceOutputPerHourByType(ResourceType type)
        {
            return
                _buildingDic.Values.Where(
                    buildingInfo =>
                        buildingInfo.BuildingResource != null && buildingInfo.BuildingResource.ResourceType == type)
                    .Sum(buildingInfo => buildingInfo.BuildingResource.ValuePerHour);
        }

        /// <summary>
        /// Sums the protected amount that buildings with TypeId 305 grant for one resource. Only
        /// Can, Oil, Steel and Tombarthite map to a safe buff type; any other type returns 0. Each
        /// level's Buff string is turned by FunUtil.GetListFromString into int lists, and every
        /// list whose first value equals the buff type adds its second value. Two such lists
        /// carrying 5000 and 2000 add 7000.
        /// </summary>
        public long GetMaxDepotSafeResouceByType(ResourceType type)
        {
            long safeResource = 0;

            foreach (KeyValuePair<long, BuildingInfo> keyValuePair in _buildingDic)
            {
                if (keyValuePair.Value.TypeId == 305)
                {
                    BuildingLevel buildingLevel = GdsManager.Instance.GetGds<GdsBuildingLevel>()
                        .GetItemById(keyValuePair.Value.TypeId, keyValuePair.Value.Level);

                    BuildingBuffType buffType = BuildingBuffType.None;

                    switch (type)
                    {
                        case ResourceType.Can:
                            buffType = BuildingBuffType.CanSafe;
                            break;
                        case ResourceType.Oil:
                            buffType = BuildingBuffType.OilSafe;
                            break;
                        case ResourceType.Steel:
                            buffType = BuildingBuffType.SteelSafe;
                            break;
                        case ResourceType.Tombarthite:
                            buffType = BuildingBuffType.TombarthiteSafe;
                            break;
                    }

                    if (buffType != BuildingBuffType.None)
                    {
                        List<List<int>> safeMaps = FunUtil.GetListFromString(buildingLevel.Buff);

                        safeResource = safeMaps.Where(buff => buff[0] == (int) buffType).Aggregate(safeResource,
                            (current, buff) => current + buff[1]);
                    }
                }
            }

            return safeResource;
        }

        public BuildingInfo GetMaxLevelBuildingInfoByType(BuildingType buildType)
        {
            return GetMaxLevelBuildingInfoByType((int) buildType);
        }

        /// <summary>
        /// A strictly greater level wins, so among equal levels the first in dictionary order is
        /// kept, and null is returned when the type is absent. Starting at int.MinValue lets a
        /// level-0 building still be chosen.
        /// </summary>
        public BuildingInfo GetMaxLevelBuildingInfoByType(int buildType)
        {
            int level = int.MinValue;
            BuildingInfo build = null;

            foreach (KeyValuePair<long, BuildingInfo> keyValuePair in _buildingDic)
            {
                if (keyValuePair.Value.TypeId == buildType)
                {
                    if (keyValuePair.Value.Level > level)
                    {
                        level = keyValuePair.Value.Level;
                        build = keyValuePair.Value;
                    }
                }
            }

            return build;
        }

        /// <summary>
        /// Sums, over buildings with TypeId 206, the values under key 41 in their level's Buff map
        /// from FunUtil.GetMapFromString; the result is 0 when no such building exists.
        /// </summary>
        public long GetHospitalCapacity()
        {
            long capacity = 0;

            foreach (KeyValuePair<long, BuildingInfo> keyValuePair in _buildingDic)
            {
                if (keyValuePair.Value.TypeId == 206)
                {
                    BuildingLevel buildingLevel = GdsManager.Instance.GetGds<GdsBuildingLevel>()
                        .GetItemById(keyValuePair.Value.TypeId, keyValuePair.Value.Level);

                    Dictionary<int, int> buffMaps = FunUtil.GetMapFromString(buildingLevel.Buff);

                    foreach (KeyValuePair<int, int> buff in buffMaps)
                    {
                        if (buff.Key == 41)
                        {
                            capacity += buff.Value;
                        }
                    }
                }
            }

            return capacity;
        }

        /// <summary>
        /// Marks an unseen UId as new before storing it, so the badge counts it. UpdateNewGet then
        /// recomputes the badge total.
        /// </summary>
        public void OnOutBuildingInfoUpdate(byte[] data)
        {
            PushOutBuildingInfo poi = PushOutBuildingInfo.Parser.ParseFrom(data);

            if (!_outBuildingDic.ContainsKey(poi.OutBuildingInfo.UId))
            {
                poi.OutBuildingInfo.IsNew = 1;
            }

            UpdateOutBuildingInfo(poi.OutBuildingInfo);

            UpdateNewGet();
        }

        public OutBuildingInfo GetOutBuildingInfoByUid(long outBuildingUid)
        {
            if (_outBuildingDic.ContainsKey(outBuildingUid))
            {
                return _outBuildingDic[outBuildingUid];
            }

            return null;
        }

        /// <summary>
        /// Returns the first stack with that ConfigId in dictionary order, or null.
        /// </summary>
        public OutBuildingInfo GetOutBuildingInfoByCfgId(int outBuildingCfgId)
        {
            foreach (OutBuildingInfo outBuildingInfo in _outBuildingDic.Values)
            {
                if (outBuildingInfo.ConfigId == outBuildingCfgId)
                {
                    return outBuildingInfo;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the Count of the last matching stack in enumeration order, not a sum over stacks
        /// sharing the ConfigId.
        /// </summary>
        public int GetOutBuildingCountByCfgId(int outBuildingCfgId)
        {
            int count = 0;

            foreach (OutBuildingInfo outBuildingInfo in _outBuildingDic.Values)
            {
                if (outBuildingInfo.ConfigId == outBuildingCfgId)
                {
                    count = outBuildingInfo.Count;
                }
            }

            return count;
        }

        public int GetOutBuildingCountByUid(long outBuildingUid)
        {
            int count = 0;

            if (_outBuildingDic.ContainsKey(outBuildingUid))
            {
                count = _outBuildingDic[outBuildingUid].Count;
            }

            return count;
        }

        public bool HasOutBuildingByCfgId(int outBuildingCfgId)
        {
            bool hasOutBuilding = false;

            foreach (OutBuildingInfo outBuildingInfo in _outBuildingDic.Values)
            {
                if (outBuildingInfo.ConfigId == outBuildingCfgId)
                {
                    hasOutBuilding = true;
                }
            }

            return hasOutBuilding;
        }

        /// <summary>
        /// Clears the slot first, refunding material when itemUid is 0, then insets the new stack.
        /// If the inset fails, the slot stays at 0 and null is returned, while the old piece has
        /// already left the slot.
        /// </summary>
        public BuildingInfo ChangeOutBuilding(long buildingUid, int indexId, long newOutBuildingUid, long itemUid)
        {
            RemoveOutBuilding(buildingUid, indexId, itemUid);
            BuildingInfo info = InsetOutBuilding(buildingUid, indexId, newOutBuildingUid);
            return info;
        }

        /// <summary>
        /// Sets the slot to 0 and, only when itemUid is 0, refunds the old piece's MaterialGain
        /// through AddResource. The old value is read with the map indexer, so the slot key must
        /// already exist.
        /// </summary>
        public BuildingInfo RemoveOutBuilding(long buildingUid, int indexId, long itemUid)
        {
            if (indexId < 1)
            {
                return null;
            }

            BuildingInfo info = GetBuildingInfoById(buildingUid);

            int inBuildingCfgId = info.OutBuildings[indexId];

            info.OutBuildings[indexId] = 0;

            if (itemUid == 0)
            {
                ReturnOutBuildingMaterial(inBuildingCfgId);
            }

            return info;
        }

        /// <summary>
        /// Takes one unit from the stack through SubOutBuilding and writes its ConfigId into the
        /// slot. Returns null, leaving the slot untouched, for an index below 1 or when the stack
        /// is missing or too small.
        /// </summary>
        public BuildingInfo InsetOutBuilding(long buildingUid, int indexId, long outBuildingUid)
        {
            if (indexId < 1)
            {
                return null;
            }

            int insetOutBuildingCfgId;

            if (!SubOutBuilding(out insetOutBuildingCfgId, outBuildingUid, 1))
            {
                return null;
            }

            BuildingInfo info = GetBuildingInfoById(buildingUid);
            info.OutBuildings[indexId] = insetOutBuildingCfgId;

            return info;
        }

        /// <summary>
        /// Removes subCount units from a stack and reports its ConfigId through the out value,
        /// which stays 0 on failure. Rejects counts of 0 or less, unknown UIds, and stacks smaller
        /// than subCount. For example, Count 3 minus 1 leaves 2, while Count 1 minus 1 leaves 0 and
        /// the stack is removed.
        /// </summary>
        public bool SubOutBuilding(out int insetOutBuildingCfgId, long outBuildingUid, int subCount = 1)
        {
            insetOutBuildingCfgId = 0;

            if (subCount <= 0)
            {
                return false;
            }

            if (!_outBuildingDic.ContainsKey(outBuildingUid))
            {
                return false;
            }

            OutBuildingInfo outBuilding = _outBuildingDic[outBuildingUid];

            if (outBuilding.Count < subCount)
            {
                return false;
            }

            outBuilding.Count -= subCount;

            insetOutBuildingCfgId = outBuilding.ConfigId;

            if (outBuilding.Count <= 0)
            {
                _outBuildingDic.Remove(outBuildingUid);
            }

            return true;
        }

        /// <summary>
        /// Reads the refund from GdsOutbuildings. AddResource also posts ResourceUpdate and
        /// rechecks army queues.
        /// </summary>
        private void ReturnOutBuildingMaterial(int outBuildingCfgId)
        {
            Outbuildings outbuildings = GdsManager.Instance.GetGds<GdsOutbuildings>().GetItemById(outBuildingCfgId);

            this.AddResource(ResourceType.Material, outbuildings.MaterialGain);
        }

        /// <summary>
        /// Stores an out-building update under its UId and posts OutBuildingUpdateAction. When an
        /// entry sits under key 0, it is dropped only if its ConfigId matches the incoming one.
        /// With a Count of 0 the UId is removed at the end, so a zero-count update always ends with
        /// that UId absent.
        /// </summary>
        public void UpdateOutBuildingInfo(OutBuildingInfo outBuildingInfo)
        {
            if (outBuildingInfo.Count == 0)
            {
                if (_outBuildingDic.ContainsKey(0))
                {
                    long hack_id = -1;

                    foreach (KeyValuePair<long, OutBuildingInfo> keyValuePair in _outBuildingDic)
                    {
                        if (keyValuePair.Value.ConfigId == outBuildingInfo.ConfigId && keyValuePair.Key == 0)
                        {
                            hack_id = keyValuePair.Value.UId;
                        }
                    }

                    if (hack_id != -1)
                    {
                        _outBuildingDic.Remove(0);
                    }

                    _outBuildingDic[outBuildingInfo.UId] = outBuildingInfo;
                }

                _outBuildingDic.Remove(outBuildingInfo.UId);
            }
            else
            {
                if (_outBuildingDic.ContainsKey(0))
                {
                    long hack_id = -1;

                    foreach (KeyValuePair<long, OutBuildingInfo> keyValuePair in _outBuildingDic)
                    {
                        if (keyValuePair.Value.ConfigId == outBuildingInfo.ConfigId && keyValuePair.Key == 0)
                        {
                            hack_id = keyValuePair.Value.UId;
                        }
                    }

                    if (hack_id != -1)
                    {
                        _outBuildingDic.Remove(0);
                    }

                    _outBuildingDic[outBuildingInfo.UId] = outBuildingInfo;
                }
                else
                {
                    _outBuildingDic[outBuildingInfo.UId] = outBuildingInfo;
                }
            }

            FunUtil.SafePostEvent(EventHelper.OutBuildingUpdateAction, outBuildingInfo);
        }

        public string GetBuildingNameByTypeId(int typeId)
        {
            BuildingBasic buildingBasic = GdsManager.Instance.GetGds<GdsBuildingBasic>().GetItemById(typeId);

            if (buildingBasic == null)
            {
                return "none";
            }

            return buildingBasic.Name;
        }

        /// <summary>
        /// The player-info getters below return defaults until RefreshPlayerInfo sets _playerinfo:
        /// 0 here and for VIP and rank, an empty name, level 1, icon "default", and monster level
        /// 1.
        /// </summary>
        public long Id
        {
            get
            {
                if (_playerinfo != null && _playerinfo.Data != null)
                {
                    return _playerinfo.Data.PlayerId;
                }

                return 0;
            }
        }

        public ResPlayerInfo GetPlayerInfo()
        {
            return _playerinfo;
        }

        public int VipLevel
        {
            get
            {
                if (_playerinfo != null && _playerinfo.Data != null)
                {
                    return _playerinfo.Data.VipLevel;
                }

                return 0;
            }
        }

        public int RankLevel
        {
            get
            {
                if (_playerinfo != null && _playerinfo.Data != null)
                {
                    return _playerinfo.Data.RankLevel;
                }

                return 0;
            }
        }

        public string Name
        {
            get
            {
                if (_playerinfo != null && _playerinfo.Data != null)
                {
                    return _playerinfo.Data.NickName;
                }

                return string.Empty;
            }
        }

        public int CurrentLevel
        {
            get
            {
                if (_playerinfo != null && _playerinfo.Data != null)
                {
                    return _playerinfo.Data.Level;
                }

                return 1;
            }
        }

        public string Icon
        {
            get
            {
                if (_playerinfo != null && _playerinfo.Data != null)
                {
                    return _playerinfo.Data.Icon;
                }

                return "default";
            }
        }

        public int CurrentMonsterLevel
        {
            get
            {
                if (_playerinfo != null && _playerinfo.Data != null)
                {
                    return _playerinfo.Data.CurrentMonsterLevel;
                }

                return 1;
            }
        }

        /// <summary>
        /// These getters read the raw count of one ResourceType through GetResourceByResourceType.
        /// They return 0 when player info is missing or the type is not listed, and protected
        /// stock, which is a separate type, is not included.
        /// </summary>
        public long CurrentExp
        {
            get { return GetResourceByResourceType(ResourceType.Exp); }
        }

        public long Can
        {
            get { return GetResourceByResourceType(ResourceType.Can); }
        }

        public long CanMax
        {
            get { return GetResourceByResourceType(ResourceType.CanMax); }
        }

        public long CanProtect
        {
            get { return GetResourceByResourceType(ResourceType.ProtectCan); }
        }

        public long Steel
        {
            get { return GetResourceByResourceType(ResourceType.Steel); }
        }

        public long SteelMax
        {
            get { return GetResourceByResourceType(ResourceType.SteelMax); }
        }

        public long SteelProtect
        {
            get { return GetResourceByResourceType(ResourceType.ProtectSteel); }
        }

        public long Oil
        {
            get { return GetResourceByResourceType(ResourceType.Oil); }
        }

        public long OilMax
        {
            get { return GetResourceByResourceType(ResourceType.OilMax); }
        }

        public long OilProtect
        {
            get { return GetResourceByResourceType(ResourceType.ProtectOil); }
        }

        public long Tombarthite
        {
            get { return GetResourceByResourceType(ResourceType.Tombarthite); }
        }

        public long TombarthiteMax
        {
            get { return GetResourceByResourceType(ResourceType.TombarthiteMax); }
        }

        public long TombarthiteProtect
        {
            get { return GetResourceByResourceType(ResourceType.ProtectTombarthite); }
        }

        public long Material
        {
            get { return GetResourceByResourceType(ResourceType.Material); }
        }

        public long Population
        {
            get { return GetResourceByResourceType(ResourceType.Population); }
        }

        public long PopulationMax
        {
            get { return GetResourceByResourceType(ResourceType.PopulationMax); }
        }

        public long Exploit
        {
            get { return GetResourceByResourceType(ResourceType.Exploit); }
        }

        public long Point
        {
            get { return GetResourceByResourceType(ResourceType.Point); }
        }

        /// <summary>
        /// Unlike the other maxima, this comes from the Energy of the level table row for
        /// CurrentLevel, not from resources; before login that is the level-1 row.
        /// </summary>
        public int PointMax
        {
            get
            {
                PlayerLevelData levelData =
                    GdsManager.Instance.GetGds<GdsPlayerLevelData>().GetItemById(CurrentLevel);
                return levelData.Energy;
            }
        }

        public long GameCurrency
        {
            get { return GetResourceByResourceType(ResourceType.Currency); }
        }

        public long Gold
        {
            get { return GetResourceByResourceType(ResourceType.Gold); }
        }

        public long RechargeCurrency
        {
            get { return GetResourceByResourceType(ResourceType.Diamond); }
        }

        /// <summary>
        /// Login snapshot of buildings, replaced on each RefreshPlayerInfo. GetBuildDataByUid reads
        /// this list, so building replacements later made in _buildingDic are not reflected there.
        /// </summary>
        public RepeatedField<BuildingInfo> BuildData { get; private set; }

        public RepeatedField<ArmyInfo> HospitalData { get; private set; }

        public RepeatedField<ArmyQueue> HospitalQueueData { get; private set; }

        /// <summary>
        /// Created by RefreshPlayerInfo; OnResFieldUpdate writes into it, so login has to come
        /// first.
        /// </summary>
        public Dictionary<TileCoordinate, ResourceFieldListMsg> ResFiledList { get; private set; }

        public Dictionary<int, PVESkillList> CommanderSkillList { get; private set; }
        public RepeatedField<TaskInfo> TaskInfoData { get; private set; }
        public PushPlayerTaskActivityInfo TaskActivityInfo { get; private set; }

        public PushCommissionInfo CommisionInfoData { get; private set; }

        public PushCommissionRelatedInfo CommisionRelate { get; private set; }

        public TilePoint Coord { get; private set; }

        public MapField<int, PlatformBindInfo> bindInfos { get; private set; }

        private void OnGdsInitFinish()
        {
            InitCommanderSkillList();
        }

        /// <summary>
        /// Rebuilds the list from scratch on each config load, keyed by player level id, so a
        /// reload leaves no earlier entries behind.
        /// </summary>
        private void InitCommanderSkillList()
        {
            Dictionary<int, PlayerLevelData> levelData =
                GdsManager.Instance.GetGds<GdsPlayerLevelData>().GetAllItem();
            Dictionary<int, PVESkillList> skillData =
                GdsManager.Instance.GetGds<GdsPVESkillList>().GetAllItem();

            CommanderSkillList.Clear();
            foreach (KeyValuePair<int, PlayerLevelData> pair in levelData)
            {
                PVESkillList skillItem = null;
                // Only player levels that unlock a skill, whose skill exists and has IsHeroSkill
                // equal to 2, are listed as commander skills, keyed by level id.
                if (pair.Value.SkillUnlock > 0 && skillData.TryGetValue(pair.Value.SkillUnlock, out skillItem) &&
                    skillItem.IsHeroSkill == 2)
                {
                    CommanderSkillList.Add(pair.Value.Id, skillItem);
                }
            }
        }

        public void SetBindAccountInfo(MapField<int, PlatformBindInfo> _bindInfos)
        {
            bindInfos = _bindInfos;
        }

        /// <summary>
        /// Renames locally and posts OnPlayerDataUpdate; requires player info to be loaded.
        /// </summary>
        public void SetPlayerName(string namestring)
        {
            _playerinfo.Data.NickName = namestring;

            FunUtil.SafePostEvent(EventHelper.OnPlayerDataUpdate);
        }

        /// <summary>
        /// Changes the value without posting an event, unlike OnMonsterAttackLevelUpdate.
        /// </summary>
        public void SetPlayCurrentMonsterLevel(int value)
        {
            _playerinfo.Data.CurrentMonsterLevel = value;
        }

        /// <summary>
        /// 基本信息推送
        /// </summary>
        public void OnPlayerInfoUpdate(byte[] data)
        {
            PushPlayerData pbi = PushPlayerData.Parser.ParseFrom(data);

            // Replaces the whole Data message, including Resources and Coord, so ResourceMsg
            // objects taken earlier no longer track the player.
            _playerinfo.Data = pbi.Data;

            FunUtil.SafePostEvent(EventHelper.PlayerInfoUpdate);
        }

        /// <summary>
        /// 解锁地图最高怪物等级推送
        /// </summary>
        public void OnMonsterAttackLevelUpdate(byte[] data)
        {
            PushAttackMonsterLevel pbi = PushAttackMonsterLevel.Parser.ParseFrom(data);

            _playerinfo.Data.CurrentMonsterLevel = pbi.Level;

            FunUtil.SafePostEvent(EventHelper.MonsterAttackLevelUpdate);
        }

        /// <summary>
        /// Overwrites counts only for types already in Resources; a pushed type not held locally is
        /// dropped. The push's PushResourceType is forwarded to listeners.
        /// </summary>
        public void OnResourceUpdate(byte[] data)
        {
            PushResource pbi = PushResource.Parser.ParseFrom(data);

            foreach (ResourceMsg resourceMsg in pbi.Resource)
            {
                foreach (ResourceMsg curResourceMsg in _playerinfo.Data.Resources)
                {
                    if (curResourceMsg.Type == resourceMsg.Type)
                    {
                        curResourceMsg.Count = resourceMsg.Count;
                        break;
                    }
                }
            }

            FunUtil.SafePostEvent(EventHelper.ResourceUpdate, pbi.PushResourceType);
        }

        /// <summary>
        /// Upserts fields by Coord; fields absent from the push are kept.
        /// </summary>
        public void OnResFieldUpdate(byte[] obj)
        {
            PushResourceFieldAddOrUpdate rf = PushResourceFieldAddOrUpdate.Parser.ParseFrom(obj);

            foreach (ResourceFieldListMsg resourceFieldList in rf.ResourceField)
            {
                ResFiledList[resourceFieldList.Coord] = resourceFieldList;
            }

            FunUtil.SafePostEvent(EventHelper.ResFieldListUpdate);
        }

        /// <summary>
        /// The first push adopts the pushed list as is. Later pushes merge by TaskConfigId: unknown
        /// tasks are appended and known ones replaced, except that a task that is finished,
        /// rewarded and of GdsTaskList TaskType 1 is removed. A known task with no config row is
        /// left unchanged. For example, a push with task 10 finished, rewarded and of type 1
        /// removes task 10.
        /// </summary>
        public void OnTaskInfoUpdate(byte[] data)
        {
            PushTaskInfo pbi = PushTaskInfo.Parser.ParseFrom(data);

            if (TaskInfoData == null)
            {
                TaskInfoData = pbi.TaskInfos;
            }
            else
            {
                List<int> taskIds = new List<int>();

                foreach (TaskInfo taskInfo in TaskInfoData)
                {
                    taskIds.Add(taskInfo.TaskConfigId);
                }

                foreach (TaskInfo taskInfo in pbi.TaskInfos)
                {
                    if (taskIds.Contains(taskInfo.TaskConfigId))
                    {
                        for (int i = 0; i < TaskInfoData.Count; i++)
                        {
                            if (TaskInfoData[i].TaskConfigId == taskInfo.TaskConfigId)
                            {
                                TaskList tb =
                                    GdsManager.Instance.GetGds<GdsTaskList>().GetItemById(taskInfo.TaskConfigId);
                                if (tb == null)
                                {
                                    continue;
                                }

                                if (taskInfo.IsReward && taskInfo.IsFinished && tb.TaskType == 1)
                                {
                                    TaskInfoData.Remove(TaskInfoData[i]);
                                }
                                else
                                {
                                    TaskInfoData[i] = taskInfo;
                                }
                            }
                        }
                    }
                    else
                    {
                        TaskInfoData.Add(taskInfo);
                    }
                }
            }

            // Both the UI event and TaskManager.OnTaskChanged fire after every push, even when
            // nothing changed.
            FunUtil.SafePostEvent(EventHelper.TaskUpdate);
            FunUtil.SafePostEvent(TaskManager.OnTaskChanged);
        }

        public void OnPlayerTaskActivityInfoUpdate(byte[] data)
        {
            PushPlayerTaskActivityInfo info = PushPlayerTaskActivityInfo.Parser.ParseFrom(data);
            TaskActivityInfo = info;
            FunUtil.SafePostEvent(EventHelper.TaskActivityUpdate);
        }

        /// <summary>
        /// Does nothing until OnPlayerTaskActivityInfoUpdate has stored a push to write into.
        /// </summary>
        public void UpdateTaskActivityInfo(PlayerTaskActivityInfo info)
        {
            if (TaskActivityInfo != null)
            {
                TaskActivityInfo.PlayerTaskActivityInfo = info;
                FunUtil.SafePostEvent(EventHelper.TaskActivityUpdate);
                FunUtil.SafePostEvent(TaskManager.OnTaskChanged);
            }
        }

        public void OnCommisionInfoUpdate(byte[] data)
        {
            PushCommissionInfo info = PushCommissionInfo.Parser.ParseFrom(data);
            CommisionInfoData = info;

            FunUtil.SafePostEvent(EventHelper.CommissionUpdate);
        }

        /// <summary>
        /// With delci, the first entry whose EntityId matches delci is replaced by ci, or ci is
        /// appended when none matches. Without delci, every entry matching ci's EntityId is
        /// replaced and nothing is appended. Before the first OnCommisionInfoUpdate nothing is
        /// stored, but the event still fires when send is true.
        /// </summary>
        public void UpdateCommisionInfo(CommissionInfo ci, CommissionInfo delci = null, bool send = true)
        {
            if (CommisionInfoData != null)
            {
                if (delci != null)
                {
                    bool isnew = false;
                    for (int i = 0; i < CommisionInfoData.CommissionInfos.Count; i++)
                    {
                        if (CommisionInfoData.CommissionInfos[i].EntityId == delci.EntityId)
                        {
                            CommisionInfoData.CommissionInfos[i] = ci;
                            isnew = true;
                            break;
                        }
                    }

                    if (!isnew)
                    {
                        CommisionInfoData.CommissionInfos.Add(ci);
                    }
                }
                else
                {
                    for (int i = 0; i < CommisionInfoData.CommissionInfos.Count; i++)
                    {
                        if (CommisionInfoData.CommissionInfos[i].EntityId == ci.EntityId)
                        {
                            CommisionInfoData.CommissionInfos[i] = ci;
                        }
                    }
                }
            }

            if (send)
            {
                FunUtil.SafePostEvent(EventHelper.CommissionUpdate);
            }
        }

        /// <summary>
        /// Removes the first entry with ci's EntityId. The event fires even when nothing was
        /// removed or no commission data exists.
        /// </summary>
        public void DelCommissionData(CommissionInfo ci)
        {
            if (CommisionInfoData != null)
            {
                for (int i = 0; i < CommisionInfoData.CommissionInfos.Count; i++)
                {
                    if (CommisionInfoData.CommissionInfos[i].EntityId == ci.EntityId)
                    {
                        CommisionInfoData.CommissionInfos.RemoveAt(i);
                        break;
                    }
                }
            }

            FunUtil.SafePostEvent(EventHelper.CommissionUpdate);
        }

        public void OnCommissionRelatedInfoUpdate(byte[] data)
        {
            PushCommissionRelatedInfo info = PushCommissionRelatedInfo.Parser.ParseFrom(data);
            CommisionRelate = info;

            FunUtil.SafePostEvent(EventHelper.CommissionRateUpdate);
        }

        public void OnNameCheck(byte[] data)
        {
            PushNameValidate info = PushNameValidate.Parser.ParseFrom(data);

            FunUtil.SafePostEvent(EventHelper.NameCheckResult, info.Result);
        }

        public void OnPaySuccessResultUpdate(byte[] data)
        {
            PushPaySuccessResult push = PushPaySuccessResult.Parser.ParseFrom(data);
            FunUtil.SafePostEvent(EventHelper.ServerVerifyPush, push.StoreSkuId, push.Status);
        }

        public PushFirstRechargeLoginInfo FirstChargeData { get; private set; }

        public void OnFirstChargePush(byte[] data)
        {
            FirstChargeData = PushFirstRechargeLoginInfo.Parser.ParseFrom(data);

            FunUtil.SafePostEvent(EventHelper.FirstChargeChange);
        }

        public void OnCumulateLoginInfoUpdate(byte[] data)
        {
            PushCumulateLoginInfo pbi = PushCumulateLoginInfo.Parser.ParseFrom(data);

            DailyLoginData = pbi.CumulateLoginInfo;

            FunUtil.SafePostEvent(EventHelper.DailyEventUpdate);
        }

        public MapField<int, ProtoShopItem> PlayerShopItems { get; private set; }

        public void SetPlayerShopInfo(byte[] data)
        {
            PushShopInfo pbi = PushShopInfo.Parser.ParseFrom(data);
            PlayerShopItems = pbi.ShopItems;

            FunUtil.SafePostEvent(EventHelper.ShopInfoChanged);
        }

        public void OnGuideUpdate(byte[] data)
        {
            PushGuideInfo pbi = PushGuideInfo.Parser.ParseFrom(data);

            GuideId = pbi.GuideId;

            FunUtil.SafePostEvent(EventHelper.GuideUpdate);
        }

        /// <summary>
        /// Login and refresh entry point. The first call adopts the whole message. Later calls
        /// merge only name and icon (when non-empty), level, VIP, rank and monster level into the
        /// existing Data, so its Resources and Coord are kept. Every call then replaces the
        /// building snapshot, heroes, items, marches, formations and resource fields from the new
        /// message, and does the same for collection marks and weapons when these are sent.
        /// </summary>
        public void RefreshPlayerInfo(ResPlayerInfo newPlayerInfo)
        {
            if (newPlayerInfo == null)
            {
                return;
            }

            if (_playerinfo == null)
            {
                _playerinfo = newPlayerInfo;
            }
            else
            {
                if (!String.IsNullOrEmpty(newPlayerInfo.Data.NickName))
                {
                    _playerinfo.Data.NickName = newPlayerInfo.Data.NickName;
                }

                if (!String.IsNullOrEmpty(newPlayerInfo.Data.Icon))
                {
                    _playerinfo.Data.Icon = newPlayerInfo.Data.Icon;
                }

                _playerinfo.Data.Level = newPlayerInfo.Data.Level;
                _playerinfo.Data.VipLevel = newPlayerInfo.Data.VipLevel;
                _playerinfo.Data.RankLevel = newPlayerInfo.Data.RankLevel;
                _playerinfo.Data.CurrentMonsterLevel = newPlayerInfo.Data.CurrentMonsterLevel;
            }

            BuildData = newPlayerInfo.BuildingList;
            SetHeroData(newPlayerInfo.Heros);
            SetPlayItemData(newPlayerInfo.Items);
            SetMarchInfoData(newPlayerInfo.MarchQueueData);
            SetCollectionCoordData(newPlayerInfo.CollectionMarkList);
            SetWeaponInfosList(newPlayerInfo.WeaponInfos);
            
            ResFiledList = new Dictionary<TileCoordinate, ResourceFieldListMsg>();
            _playerSaveFormation = newPlayerInfo.RectInfoList;
            
            foreach (ResourceFieldListMsg resourceFieldList in newPlayerInfo.ResourceField)
            {
                ResFiledList.Add(resourceFieldList.Coord, resourceFieldList);
            }

            // Taken from the new message even on later calls, while _playerinfo.Data.Coord keeps
            // its old value; GetSelfWorldPoint reads the latter.
            Coord = new TilePoint(newPlayerInfo.Data.Coord);

            // Hospital troops merge into existing ones while queues are replaced outright, and
            // NotifyTreatQueChange then starts the head queue.
            InitHospitalByLoginInfo(newPlayerInfo.ArmsInfoHospital, newPlayerInfo.ArmsQueueHospital);

            FunUtil.SafePostEvent(EventHelper.RefreshPlayerInfo);
        }

        /// <summary>
        /// Adds protected stock for the four protectable types, so Can 800 with ProtectCan 200
        /// gives 1000. A type missing from Resources still returns its protected amount.
        /// </summary>
        public long GetAllResourceByResourceType(ResourceType type)
        {
            if (_playerinfo == null || _playerinfo.Data == null || _playerinfo.Data.Resources == null)
            {
                return 0L;
            }

            foreach (var resource in _playerinfo.Data.Resources)
            {
                if (resource.Type == type)
                {
                    return resource.Count + GetProtectResourceByResouceType(type);
                }
            }
            return GetProtectResourceByResouceType(type);
        }

        private long GetResourceByResourceType(ResourceType type)
        {
            if (_playerinfo == null || _playerinfo.Data == null || _playerinfo.Data.Resources == null)
            {
                return 0L;
            }

            foreach (var resource in _playerinfo.Data.Resources)
            {
                if (resource.Type == type)
                {
                    return resource.Count;
                }
            }

            return 0L;
        }

        /// <summary>
        /// Returns the stock outside the depot's safe limit, with the safe part capped at the stock
        /// by GetDepotSafeResourceByResouceType. With Can 1000 and a safe limit of 600 this gives
        /// 400; with Can 300 it gives 0.
        /// </summary>
        public long GetNonProtectedResourceByResouceType(ResourceType type)
        {
            return GetResourceByResourceType(type) - GetDepotSafeResourceByResouceType(type);
        }

        public long GetDepotSafeResourceByResouceType(ResourceType type)
        {
            return Math.Min(GetResourceByResourceType(type), GetMaxDepotSafeResouceByType(type));
        }

        /// <summary>
        /// Maps each protectable type to its Protect counterpart; every other type gives 0.
        /// </summary>
        public long GetProtectResourceByResouceType(ResourceType type)
        {
            long count = 0;
            switch (type)
            {
                case ResourceType.Can:
                    count = GetResourceByResourceType(ResourceType.ProtectCan);
                    break;
                case ResourceType.Steel:
                    count = GetResourceByResourceType(ResourceType.ProtectSteel);
                    break;
                case ResourceType.Oil:
                    count = GetResourceByResourceType(ResourceType.ProtectOil);
                    break;
                case ResourceType.Tombarthite:
                    count = GetResourceByResourceType(ResourceType.ProtectTombarthite);
                    break;
            }

            return count;
        }

        public bool CheckHasProtectResource(ResourceType type)
        {
            return type == ResourceType.Can || type == ResourceType.Steel || type == ResourceType.Oil ||
                   type == ResourceType.Tombarthite;
        }

        /// <summary>
        /// Returns the Max counterpart for seven types; any other type, such as Material, gives 0.
        /// </summary>
        public long GetMaxResourceByResouceType(ResourceType type)
        {
            long count = 0;
            switch (type)
            {
                case ResourceType.Can:
                    count = GetResourceByResourceType(ResourceType.CanMax);
                    break;
                case ResourceType.Steel:
                    count = GetResourceByResourceType(ResourceType.SteelMax);
                    break;
                case ResourceType.Oil:
                    count = GetResourceByResourceType(ResourceType.OilMax);
                    break;
                case ResourceType.Tombarthite:
                    count = GetResourceByResourceType(ResourceType.TombarthiteMax);
                    break;
                case ResourceType.Gold:
                    count = GetResourceByResourceType(ResourceType.GoldMax);
                    break;
                case ResourceType.Point:
                    count = GetResourceByResourceType(ResourceType.PointMax);
                    break;
                case ResourceType.Population:
                    count = GetResourceByResourceType(ResourceType.PopulationMax);
                    break;
            }

            return count;
        }

        /// <summary>
        /// Returns the saved formation for this index and type, or a new one not added to the list.
        /// Edits to the new one are lost unless it is passed to SaveFormation.
        /// </summary>
        public RectInfoList GetFormationByIdAndType(int index, int attacktype)
        {
            foreach (RectInfoList formationItem in _playerSaveFormation)
            {
                if (formationItem.Type == attacktype && formationItem.Index == index)
                {
                    return formationItem;
                }
            }

            return new RectInfoList() { Type = attacktype, Index = index };
        }

        /// <summary>
        /// Replaces the rects of an existing formation in place, so the RectInfoList that
        /// GetFormationByIdAndType returned stays current; otherwise appends a new formation.
        /// </summary>
        public void SaveFormation(int index, int attacktype, RepeatedField<RectInfo> rects)
        {
            bool saved = false;
            foreach (RectInfoList formationItem in _playerSaveFormation)
            {
                if (formationItem.Type == attacktype && formationItem.Index == index)
                {
                    saved = true;
                    formationItem.RectInfos.Clear();
                    foreach (var rect in rects)
                    {
                        formationItem.RectInfos.Add(rect);
                    }

                    break;
                }
            }

            if (!saved)
            {
                RectInfoList formation = new RectInfoList();
                formation.Type = attacktype;
                formation.Index = index;
                foreach (var rect in rects)
                {
                    formation.RectInfos.Add(rect);
                }

                _playerSaveFormation.Add(formation);
            }
        }

        /// <summary>
        /// Returns the first region in table order whose BuildingID list contains the type, or 0
        /// when none does.
        /// </summary>
        public int GetRegionIdByType(int typeId)
        {
            Dictionary<int, Region> regionDic = GdsManager.Instance.GetGds<GdsRegion>().GetAllItem();

            foreach (var region in regionDic)
            {
                foreach (int regionTypeId in region.Value.BuildingID)
                {
                    if (regionTypeId == typeId)
                    {
                        return region.Value.Id;
                    }
                }
            }

            return 0;
        }

        public BuildingInfo GetBuildDataByUid(long uid)
        {
            foreach (var building in BuildData)
            {
                if (building.BuildingId == uid)
                {
                    return building;
                }
            }

            return null;
        }

        // 资源换算

        public int ResourceExchangeToGold(int can = 0, int steel = 0, int oil = 0)
        {
            // Uses rows 1, 2 and 3 of GdsExchange for can, steel and oil, truncating each part
            // separately. At a rate of 1000, 2500 can plus 1500 oil give 2 + 1 = 3, although the
            // 4000 combined would give 4.
            int gold = 0;

            if (can > 0)
            {
                Exchange resExchangeData = GdsManager.Instance.GetGds<GdsExchange>().GetItemById(1);
                gold += (int) (can / (float) resExchangeData.Exchange_);
            }

            if (steel > 0)
            {
                Exchange resExchangeData = GdsManager.Instance.GetGds<GdsExchange>().GetItemById(2);
                gold += (int) (steel / (float) resExchangeData.Exchange_);
            }

            if (oil > 0)
            {
                Exchange resExchangeData = GdsManager.Instance.GetGds<GdsExchange>().GetItemById(3);
                gold += (int) (oil / (float) resExchangeData.Exchange_);
            }

            return gold;
        }

        /// <summary>
        /// Rounds up and keys the row by the enum value, so 2500 at a rate of 1000 gives 3. A
        /// missing row or a num of 0 or less gives 0.
        /// </summary>
        public int ResourceExchangeToGoldByType(ResourceType type, int num)
        {
            if (num <= 0)
            {
                return 0;
            }

            Exchange resExchangeData = GdsManager.Instance.GetGds<GdsExchange>().GetItemById((int) type);
            if (resExchangeData != null)
            {
                return (int) Math.Ceiling(num / (float) resExchangeData.Exchange_);
            }

            return 0;
        }

        /// <summary>
        /// Maps the speed type to rows 5 to 9 of GdsExchange. Any other type leaves 0, which the
        /// int overload handles with a divisor of 1.
        /// </summary>
        public int TimeExchangeToGold(SpeedType st, int second)
        {
            if (second <= 0)
            {
                return 0;
            }

            int timetype = 0;
            switch (st)
            {
                case SpeedType.Building:
                    timetype = 5;
                    break;
                case SpeedType.Science:
                    timetype = 6;
                    break;
                case SpeedType.TrainSoldier:
                    timetype = 7;
                    break;
                case SpeedType.WoundedSoldier:
                    timetype = 8;
                    break;
                case SpeedType.Commision:
                    timetype = 9;
                    break;
            }

            return TimeExchangeToGold(timetype, second);
        }

        /// <summary>
        /// Rounds up, so 3601 seconds at a rate of 60 cost 61. Types outside 5 to 9 use a rate of
        /// 1, so the cost equals the seconds.
        /// </summary>
        public int TimeExchangeToGold(int type, int second)
        {
            int timeExchange = 1;
            switch (type)
            {
                case 5: //建筑
                case 6: //研究
                case 7: //士兵
                case 8: //治疗
                case 9: //委托
                    timeExchange = GdsManager.Instance.GetGds<GdsExchange>().GetItemById(type).Exchange_;
                    break;
            }

            timeExchange = (int) Math.Ceiling(second / (float) timeExchange);
            return timeExchange;
        }

        /// <summary>
        /// Clamps negative amounts to 0 and adds to the first matching resource; an absent type
        /// leaves every count as it was. ResourceUpdate is posted and army queues rechecked either
        /// way.
        /// </summary>
        public void AddResource(ResourceType resourceType, int amount)
        {
            if (amount <= 0)
            {
                amount = 0;
            }

            foreach (ResourceMsg resourceMsg in _playerinfo.Data.Resources)
            {
                if (resourceMsg.Type == resourceType)
                {
                    resourceMsg.Count += amount;
                    break;
                }
            }

            FunUtil.SafePostEvent(EventHelper.ResourceUpdate, PushResourceType.Common);
            UpdateAllArmyQueueStatus();
        }

        /// <summary>
        /// Population counts upward: the cost succeeds when the room left under PopulationMax
        /// covers it, so max 100 with 80 used fails a cost of 30. For the four protectable types a
        /// shortfall is drawn from protected stock: Can 300 with ProtectCan 400 and a cost of 500
        /// sets Can to 0 and recursively costs 200 ProtectCan. Other types fail when short. On
        /// failure nothing changes, and an absent type returns false.
        /// </summary>
        public bool CostResource(ResourceType resourceType, int count)
        {
            if (count <= 0)
            {
                count = 0;
            }

            foreach (ResourceMsg resourceMsg in _playerinfo.Data.Resources)
            {
                if (resourceMsg.Type == resourceType)
                {
                    if (resourceType == ResourceType.Population)
                    {
                        if (GetResourceByResourceType(ResourceType.PopulationMax) - resourceMsg.Count < count)
                        {
                            return false;
                        }

                        resourceMsg.Count += count;
                    }
                    else if (CheckHasProtectResource(resourceType))
                    {
                        if (resourceMsg.Count < count)
                        {
                            ResourceType protectType = ResourceType.ProtectCan;
                            if (resourceType == ResourceType.Can)
                            {
                                protectType = ResourceType.ProtectCan;
                            }

                            if (resourceType == ResourceType.Steel)
                            {
                                protectType = ResourceType.ProtectSteel;
                            }

                            if (resourceType == ResourceType.Oil)
                            {
                                protectType = ResourceType.ProtectOil;
                            }

                            if (resourceType == ResourceType.Tombarthite)
                            {
                                protectType = ResourceType.ProtectTombarthite;
                            }

                            long ProtectResourceCount = GetProtectResourceByResouceType(resourceType);

                            long lessCount = count - resourceMsg.Count;
                            if (ProtectResourceCount < lessCount)
                            {
                                return false;
                            }

                            resourceMsg.Count = 0L;
                            // The check above ensures the protected count covers lessCount, so
                            // this call takes its plain branch and succeeds. It posts its own
                            // ResourceUpdate, so a split cost fires two updates.
                            CostResource(protectType, (int) lessCount);
                        }
                        else
                        {
                            resourceMsg.Count -= count;
                        }
                    }
                    else
                    {
                        if (resourceMsg.Count < count)
                        {
                            return false;
                        }

                        resourceMsg.Count -= count;
                    }

                    FunUtil.SafePostEvent(EventHelper.ResourceUpdate, PushResourceType.Common);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Collects the next due event from each source and returns the earliest by UpdateTime, or
        /// null when none is due by updateTime; each source already drops events later than that.
        /// The Where runs lazily against minTime[0], which the loop lowers, so each item yielded is
        /// earlier than all before it. On a tie, the earlier source wins, in the order march,
        /// building, area, training, treatment. A building event at 500 and an area event at 300
        /// yield the area.
        /// </summary>
        public InternalSyncEventData GetNextInternalEvent(long updateTime)
        {
            InternalSyncEventData marchEvent = GetNextMarchInternalEvent(updateTime);

            InternalSyncEventData buildEvent = GetNextBuildingInternalEvent(updateTime);

            InternalSyncEventData unlockingInternalEvent = GetNextUnlockingAreaInternalEvent(updateTime);

            InternalSyncEventData trainningInternalEvent = GetNextTrainningInternalEvent(updateTime);

            InternalSyncEventData treatInternalEvent = GetNextTreatSoldierInternalEvent(updateTime);

            List<InternalSyncEventData> eventDatas = new List<InternalSyncEventData>();

            if (marchEvent != null)
            {
                eventDatas.Add(marchEvent);
            }

            if (buildEvent != null)
            {
                eventDatas.Add(buildEvent);
            }

            if (unlockingInternalEvent != null)
            {
                eventDatas.Add(unlockingInternalEvent);
            }

            if (trainningInternalEvent != null)
            {
                eventDatas.Add(trainningInternalEvent);
            }

            if (treatInternalEvent != null)
            {
                eventDatas.Add(treatInternalEvent);
            }

            if (eventDatas.Count == 0)
            {
                return null;
            }

            long[] minTime = new long[] {long.MaxValue};

            InternalSyncEventData internalSyncEventData = null;

            foreach (var syncEventData in eventDatas.Where(syncEventData => syncEventData.UpdateTime < minTime[0]))
            {
                minTime[0] = syncEventData.UpdateTime;
                internalSyncEventData = syncEventData;
            }

            return internalSyncEventData;
        }

        /// <summary>
        /// Takes each Training queue's next single-unit finish, UpdateTime + SingleTime, and keeps
        /// the earliest; a queue stamped at 1000 with SingleTime 50 is due at 1050. With no
        /// Training queue, minTime stays at long.MaxValue and null is returned.
        /// </summary>
        private InternalSyncEventData GetNextTrainningInternalEvent(long updateTime)
        {
            long minTime = long.MaxValue;
            ArmyQueue armyQueueInfo = null;
            foreach (ArmyQueue trainningQueueInfo in _armyQueueDic.Values)
            {
                if (trainningQueueInfo.Status == ArmyQueue.Types.ArmyQueueStatus.Training &&
                    trainningQueueInfo.UpdateTime + trainningQueueInfo.SingleTime < minTime)
                {
                    minTime = trainningQueueInfo.UpdateTime + trainningQueueInfo.SingleTime;

                    armyQueueInfo = trainningQueueInfo;
                }
            }

            if (minTime > updateTime)
            {
                return null;
            }

            return new InternalTrainArmySingleFinishSyncEventData()
            {
                ArmyQueueInfo = armyQueueInfo,
                UpdateTime = minTime
            };
        }

        /// <summary>
        /// Only areas with PassTime below TotalTime are candidates. The one with the earliest
        /// EndTime is returned if that time is not after updateTime.
        /// </summary>
        private InternalSyncEventData GetNextUnlockingAreaInternalEvent(long updateTime)
        {
            List<UnlockingAreaInfo> unlockingUnlockingAreaList =
                _unlockingAreaDic.Values.Where(
                        unlockingArea => unlockingArea.PassTime < unlockingArea.TotalTime)
                    .ToList();

            if (unlockingUnlockingAreaList.Count == 0)
            {
                return null;
            }

            long minTime = long.MaxValue;

            UnlockingAreaInfo unlockingAreaInfo = null;

            foreach (UnlockingAreaInfo temp in unlockingUnlockingAreaList)
            {
                if (temp.EndTime < minTime)
                {
                    minTime = temp.EndTime;

                    unlockingAreaInfo = temp;
                }
            }

            if (minTime > updateTime)
            {
                return null;
            }

            return new InternalAreaUnlockFinishSyncEventData()
            {
                UnlockingAreaInfo = unlockingAreaInfo,
                UpdateTime = minTime
            };
        }

        /// <summary>
        /// Uses the same lazy filter as GetNextInternalEvent: each building yielded ends before
        /// every earlier one, so the last one assigned is the earliest upgrade to finish.
        /// </summary>
        private InternalSyncEventData GetNextBuildingInternalEvent(long updateTime)
        {
            List<BuildingInfo> allUpgradingBuildingInfoList =
                _buildingDic.Values.Where(building => building.IsUpgrade).ToList();

            if (allUpgradingBuildingInfoList.Count == 0)
            {
                return null;
            }

            long[] minTime = new long[] {long.MaxValue};
            BuildingInfo minBuildingInfo = null;

            IEnumerable<BuildingInfo> canUpgradeFinishBuilding =
                allUpgradingBuildingInfoList.Where(buildingInfo =>
                    buildingInfo.EndTime < minTime[0]);

            foreach (BuildingInfo buildingInfo in canUpgradeFinishBuilding)
            {
                minTime[0] = buildingInfo.EndTime;
                minBuildingInfo = buildingInfo;
            }

            if (minTime[0] > updateTime)
            {
                return null;
            }

            var buildingUpgradeFinishSyncEventData = new InternalBuildingUpgradeFinishSyncEventData()
            {
                BuildingInfo = minBuildingInfo,
                UpdateTime = minTime[0]
            };
            return buildingUpgradeFinishSyncEventData;
        }

        private static InternalSyncEventData GetNextMarchInternalEvent(long updateTime)
        {
            return null;
        }

        /// <summary>
        /// Advances UpdateTime, which every later EndTime derivation in this class uses.
        /// </summary>
        public void NormalUpdateState(long updateTime)
        {
            UpdateTime = updateTime;

            if (BuildData == null)
            {
                return;
            }
        }

        /// <summary>
        /// Population is checked as free room under PopulationMax, matching CostResource. Other
        /// types compare only the raw count, without the protected stock that CostResource can draw
        /// on.
        /// </summary>
        public bool CheckResource(ResourceType resourceType, int count)
        {
            if (resourceType == ResourceType.Population)
            {
                return GetResourceByResourceType(ResourceType.PopulationMax) -
                       GetResourceByResourceType(resourceType) >= count;
            }

            return GetResourceByResourceType(resourceType) >= count;
        }

        /// <summary>
        /// Adds the experience, then levels up while stored experience covers the next level's
        /// PlayerExp, spending that amount each time. With 250 exp against costs of 100 and 120,
        /// the player gains two levels and keeps 30 exp. Each step goes through CostResource and so
        /// posts ResourceUpdate.
        /// </summary>
        public void AddPlayerExp(int amount)
        {
            AddResource(ResourceType.Exp, amount);

            while (true)
            {
                PlayerLevelData playerLevelData =
                    GdsManager.Instance.GetGds<GdsPlayerLevelData>().GetItemById(_playerinfo.Data.Level + 1);

                if (GetResourceByResourceType(ResourceType.Exp) >= playerLevelData.PlayerExp)
                {
                    CostResource(ResourceType.Exp, playerLevelData.PlayerExp);
                    _playerinfo.Data.Level++;
                }
                else
                {
                    break;
                }
            }
        }

        public static string ToJson(PlayerData playerData)
        {
            return JsonConvert.SerializeObject(playerData);
        }

        public static PlayerData FromJson(string jsonStr)
        {
            return (PlayerData) JsonConvert.DeserializeObject(jsonStr, typeof(PlayerData));
        }

        public RepeatedField<WeaponInfo> WeaponInfos { get; private set; }

        /// <summary>
        /// Counts weapons flagged IsNew == 1; OnWeaponInfoUpdate flags those not seen before.
        /// </summary>
        public int GetNewWeaponCount()
        {
            int count = 0;
            if (WeaponInfos != null)
                foreach (WeaponInfo item in WeaponInfos)
                {
                    if (item.IsNew == 1)
                        count++;
                }

            return count;
        }

        /// <summary>
        /// Ignores null. Otherwise the old list is cleared before the new one takes its place, so a
        /// reference to the earlier WeaponInfos ends up empty.
        /// </summary>
        public void SetWeaponInfosList(RepeatedField<WeaponInfo> data)
        {
            if (data == null)
            {
                return;
            }

            if (WeaponInfos != null)
            {
                WeaponInfos.Clear();
            }

            WeaponInfos = data;
        }

        /// <summary>
        /// Weapon parts keyed by WeaponPartId. SetWeaponPartsData clears this instance and then
        /// swaps in a new one, which throws on a repeated id.
        /// </summary>
        private Dictionary<long, WeaponPartInfo> _dicWeaponParts = new Dictionary<long, WeaponPartInfo>();

        public void SetWeaponPartsData(RepeatedField<WeaponPartInfo> weaponPartsList)
        {
            _dicWeaponParts.Clear();

            _dicWeaponParts = weaponPartsList.ToDictionary(p => p.WeaponPartId,
                p => p);
        }

        /// <summary>
        /// Returns the first part in dictionary order that matches both the config id and the
        /// quality given as rare, or null.
        /// </summary>
        public WeaponPartInfo GetFirstWeaponPartInfo(int weaponPartCfgId, int rare)
        {
            foreach (WeaponPartInfo weaponPartInfo in _dicWeaponParts.Values)
            {
                if (weaponPartInfo.WeaponPartConfigId == weaponPartCfgId
                    && weaponPartInfo.WeaponPartQuality == rare)
                {
                    return weaponPartInfo;
                }
            }

            return null;
        }

        /// <summary>
        /// The first push adopts the list without marking anything new. Later pushes append unseen
        /// WeaponIds with IsNew set and replace known ones in place; an id below 1 never matches
        /// and is appended.
        /// </summary>
        public void OnWeaponInfoUpdate(byte[] data)
        {
            PushWeaponInfo pbi = PushWeaponInfo.Parser.ParseFrom(data);

            if (WeaponInfos == null)
            {
                WeaponInfos = pbi.WeaponInfos;
            }
            else
            {
                foreach (WeaponInfo weaponInfo in pbi.WeaponInfos)
                {
                    if (GetWeaponInfoByLongId(weaponInfo.WeaponId) == null)
                    {
                        weaponInfo.IsNew = 1;
                        WeaponInfos.Add(weaponInfo);
                    }
                    else
                    {
                        UpdateWeaponInfo(weaponInfo);
                    }
                }
            }

            UpdateNewGet();
            FunUtil.SafePostEvent(EventHelper.WeaponUpdate);
        }

        /// <summary>
        /// Replaces the first weapon with the same WeaponId; an unknown weapon is not added. Events
        /// fire only when send is true, and the list overload passes false for each item so that
        /// one event covers the batch.
        /// </summary>
        public void UpdateWeaponInfo(WeaponInfo wi, bool send = false)
        {
            for (int i = 0; i < WeaponInfos.Count; i++)
            {
                if (WeaponInfos[i].WeaponId == wi.WeaponId)
                {
                    WeaponInfos[i] = wi;
                    break;
                }
            }

            if (send)
            {
                FunUtil.SafePostEvent(EventHelper.WeaponUpdate);
            }
        }

        public void UpdateWeaponInfo(RepeatedField<WeaponInfo> list, bool send = false)
        {
            foreach (var wi in list)
            {
                UpdateWeaponInfo(wi);
            }

            if (send)
            {
                FunUtil.SafePostEvent(EventHelper.WeaponUpdate);
            }
        }

        public WeaponInfo GetWeaponInfoByLongId(long id)
        {
            if (id < 1)
            {
                return null;
            }

            if (WeaponInfos != null)
            {
                foreach (WeaponInfo weaponInfo in WeaponInfos)
                {
                    if (weaponInfo.WeaponId == id)
                    {
                        return weaponInfo;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Replaced outright by SetHeroData, so a list taken from HeroData earlier keeps the old
        /// heroes.
        /// </summary>
        private RepeatedField<ProtoHero> _heroData = new RepeatedField<ProtoHero>();

        public RepeatedField<ProtoHero> HeroData
        {
            get { return _heroData; }
        }

        public void SetHeroData(RepeatedField<ProtoHero> datas)
        {
            _heroData = datas;
        }

        public void OnHeroUpdate(byte[] data)
        {
            PushHerosMsg pbi = PushHerosMsg.Parser.ParseFrom(data);
            UpdateHeroData(pbi.Heros);
            FunUtil.SafePostEvent(EventHelper.HeroUpdate);
        }

        public ProtoHero GetHeroDataByKeyId(long keyid)
        {
            foreach (ProtoHero hero in HeroData)
            {
                if (hero.KeyId == keyid)
                {
                    return hero;
                }
            }

            return null;
        }

        public ProtoHero GetHeroDataById(int id)
        {
            foreach (ProtoHero hero in HeroData)
            {
                if (hero.Id == id)
                {
                    return hero;
                }
            }

            return null;
        }

        public ProtoHero GetHeroDataByTypeId(int typeid)
        {
            foreach (ProtoHero hero in HeroData)
            {
                if (hero.TypeId == typeid)
                {
                    return hero;
                }
            }

            return null;
        }

        /// <summary>
        /// Upserts by KeyId. When HeroData is null nothing is stored, yet the event still fires if
        /// requested.
        /// </summary>
        public void UpdateHeroData(ProtoHero ph, bool sendevent = false)
        {
            if (ph == null)
            {
                return;
            }

            if (HeroData != null)
            {
                bool save = false;
                for (int i = 0; i < HeroData.Count; i++)
                {
                    if (HeroData[i].KeyId == ph.KeyId)
                    {
                        HeroData[i] = ph;
                        save = true;
                        break;
                    }
                }

                if (!save)
                {
                    HeroData.Add(ph);
                }
            }

            if (sendevent)
            {
                FunUtil.SafePostEvent(EventHelper.HeroUpdate);
            }
        }

        /// <summary>
        /// Upserts each hero by KeyId without posting; OnHeroUpdate posts once afterwards.
        /// </summary>
        public void UpdateHeroData(RepeatedField<ProtoHero> value)
        {
            foreach (ProtoHero ph in value)
            {
                bool save = false;
                for (int i = 0; i < HeroData.Count; i++)
                {
                    if (HeroData[i].KeyId == ph.KeyId)
                    {
                        HeroData[i] = ph;
                        save = true;
                        break;
                    }
                }

                if (!save)
                {
                    HeroData.Add(ph);
                }
            }
        }

        /// <summary>
        /// Lists Idle heroes, plus Defend heroes when withDefendHero is set.
        /// </summary>
        public List<ProtoHero> GetCanBattleHero(bool withDefendHero = false)
        {
            var list = new List<ProtoHero>();
            if (HeroData != null)
            {
                foreach (ProtoHero hero in HeroData)
                {
                    if (hero.HeroState == HeroState.Idle)
                    {
                        list.Add(hero);
                    }

                    if (withDefendHero && hero.HeroState == HeroState.Defend)
                    {
                        list.Add(hero);
                    }
                }
            }

            return list;
        }

        public ProtoHero GetHeroInfoByType(int type)
        {
            return (from hero in HeroData
                where hero.TypeId == type
                select hero).FirstOrDefault();
        }

        public ProtoHero GetHeroInfoByHeroId(int heroId)
        {
            return (from heroInfo in HeroData
                where heroInfo.Id == heroId
                select heroInfo).FirstOrDefault();
        }

        /// <summary>
        /// Expects at least one hero, since it starts from HeroData[0]; on equal
        /// CombatEffectiveness the earlier hero is kept.
        /// </summary>
        public ProtoHero GetTopHero()
        {
            ProtoHero hero = HeroData[0];

            foreach (ProtoHero item in HeroData)
            {
                if (hero.CombatEffectiveness < item.CombatEffectiveness)
                    hero = item;
            }

            return hero;
        }

        public int GetHeroesTotalPower()
        {
            int count = 0;

            foreach (ProtoHero item in HeroData)
            {
                count += item.CombatEffectiveness;
            }

            return count;
        }

        /// <summary>
        /// Sums ArmsNum over heroes carrying the given troop type.
        /// </summary>
        public int GetArmyCountInHeroById(int armyId)
        {
            int count = 0;

            foreach (ProtoHero hero in HeroData)
            {
                if (hero.ArmsId == armyId)
                {
                    count += hero.ArmsNum;
                }
            }

            return count;
        }

        /// <summary>
        /// Wounded troops keyed by ArmsId; this class merges entries into it and never clears it.
        /// </summary>
        private readonly Dictionary<int, ArmyInfo> _mapHospitalSoldier = new Dictionary<int, ArmyInfo>();

        public Dictionary<int, ArmyInfo> MapHospitalSoldier
        {
            get { return _mapHospitalSoldier; }
        }

        /// <summary>
        /// Treatment queues keyed by queue Id. UpdateHospitalArmyQueue refills it as a whole, and
        /// other members update it entry by entry.
        /// </summary>
        private readonly Dictionary<long, ArmyQueue> _mapHospitalTreatQue = new Dictionary<long, ArmyQueue>();

        public Dictionary<long, ArmyQueue> MapHospitalTreatQue
        {
            get { return _mapHospitalTreatQue; }
        }

        public void InitHospitalByLoginInfo(RepeatedField<ArmyInfo> armys, RepeatedField<ArmyQueue> queues)
        {
            UpdateHospitalArmyInfo(armys);
            UpdateHospitalArmyQueue(queues);
        }

        /// <summary>
        /// Applies a cure response. Troops are merged, then each queue held under its SimulateId is
        /// swapped for the server queue stamped with UpdateTime; queues with no matching
        /// placeholder are ignored. NotifyTreatQueChange then starts the head queue and posts the
        /// list.
        /// </summary>
        public void SetHospitalData(ResCureSoldierApply resCureSoldierApply)
        {
            UpdateHospitalArmyInfo(resCureSoldierApply.ArmsInfo);

            foreach (ResCureSoldierApply.Types.CureQueue cureQueue in resCureSoldierApply.CureQueue)
            {
                if (_mapHospitalTreatQue.ContainsKey(cureQueue.SimulateId))
                {
                    _mapHospitalTreatQue.Remove(cureQueue.SimulateId);
                    cureQueue.ArmsQueue.UpdateTime = UpdateTime;
                    UpdateTreatSoldierQueueInfo(cureQueue.ArmsQueue);
                }
            }

            NotifyTreatQueChange();
        }

        public void SetHospitalData(PushHospital arms)
        {
            UpdateHospitalArmyInfo(arms.ArmsInfo);
            UpdateHospitalArmyQueue(arms.ArmsQueue);
        }

        /// <summary>
        /// Upserts each troop entry by ArmsId; entries missing from the message stay.
        /// </summary>
        protected void UpdateHospitalArmyInfo(RepeatedField<ArmyInfo> armyInfos)
        {
            foreach (ArmyInfo armyInfo in armyInfos)
            {
                if (_mapHospitalSoldier.ContainsKey(armyInfo.ArmsId))
                {
                    _mapHospitalSoldier[armyInfo.ArmsId] = armyInfo;
                }
                else
                {
                    _mapHospitalSoldier.Add(armyInfo.ArmsId, armyInfo);
                }
            }

            FunUtil.SafePostEvent(EventHelper.InitHospitalListAction, _mapHospitalSoldier);
        }

        public BuildingInfo GetHospitalBuild()
        {
            if (_buildHospitalMax == null)
            {
                _buildHospitalMax = GetMaxLevelBuildingInfoByType(BuildingType.Heal);
            }

            return _buildHospitalMax;
        }

        /// <summary>
        /// Sums the counts into an int before widening the result to long.
        /// </summary>
        public long GetNumWounded()
        {
            int count = 0;

            foreach (var pair in MapHospitalSoldier)
            {
                count += pair.Value.Count;
            }

            return count;
        }

        /// <summary>
        /// Clears and refills the queues with derived times and the current UpdateTime stamp, then
        /// lets NotifyTreatQueChange start the head queue.
        /// </summary>
        protected void UpdateHospitalArmyQueue(RepeatedField<ArmyQueue> armyQueues)
        {
            MapHospitalTreatQue.Clear();

            foreach (ArmyQueue armyQueueInfo in armyQueues)
            {
                armyQueueInfo.EndTime = UpdateTime + armyQueueInfo.TotalTime - armyQueueInfo.PassTime;
                armyQueueInfo.StartTime = armyQueueInfo.EndTime - armyQueueInfo.TotalTime;
                armyQueueInfo.UpdateTime = UpdateTime;

                if (MapHospitalTreatQue.ContainsKey(armyQueueInfo.Id))
                {
                    MapHospitalTreatQue[armyQueueInfo.Id] = armyQueueInfo;
                }
                else
                {
                    MapHospitalTreatQue.Add(armyQueueInfo.Id, armyQueueInfo);
                }
            }

            NotifyTreatQueChange();
        }

        /// <summary>
        /// Makes the first queue from GetNextTreatSoldierQueue Training. If it is not, it is
        /// stamped with UpdateTime, switched to Training and run through
        /// UpdateTreatSoldierQueueInfo, which derives its times. With no queues left, the hospital
        /// building's work status is cleared. The queue map and, when a hospital exists, its
        /// building id are posted.
        /// </summary>
        void NotifyTreatQueChange()
        {
            BuildingInfo bi = GetHospitalBuild();
            List<ArmyQueue> trainningList = GetNextTreatSoldierQueue();

            ArmyQueue armyQueueInfo = null;
            if (trainningList.Count > 0)
            {
                armyQueueInfo = trainningList[0];

                if (armyQueueInfo.Status != ArmyQueue.Types.ArmyQueueStatus.Training)
                {
                    armyQueueInfo.UpdateTime = UpdateTime;
                    armyQueueInfo.Status = ArmyQueue.Types.ArmyQueueStatus.Training;
                    UpdateTreatSoldierQueueInfo(armyQueueInfo);
                }
            }
            else if (trainningList.Count == 0 && bi != null)
            {
                HospitalManager.SetHostBuildingWorkStatus(this, bi.BuildingId, false);
            }

            FunUtil.SafePostEvent(EventHelper.InitHospitalQueueListAction, MapHospitalTreatQue);
            if (bi != null)
            {
                FunUtil.SafePostEvent(EventHelper.HospitalChangeQueAction, bi.BuildingId);
            }
        }

        /// <summary>
        /// Upserts each queue and subtracts its LeftCount from the wounded count of its ArmyId; 40
        /// wounded with a queue of 15 leave 25. No queue is started here.
        /// </summary>
        public void AddHospitalArmyQueue(List<ArmyQueue> quesList)
        {
            foreach (ArmyQueue info in quesList)
            {
                if (MapHospitalTreatQue.ContainsKey(info.Id))
                {
                    MapHospitalTreatQue[info.Id] = info;
                }
                else
                {
                    MapHospitalTreatQue.Add(info.Id, info);
                }

                if (MapHospitalSoldier.ContainsKey(info.ArmyId))
                {
                    MapHospitalSoldier[info.ArmyId].Count -= info.LeftCount;
                }
            }

            FunUtil.SafePostEvent(EventHelper.InitHospitalListAction, _mapHospitalSoldier);
            FunUtil.SafePostEvent(EventHelper.InitHospitalQueueListAction, _mapHospitalTreatQue);

            BuildingInfo bi = GetHospitalBuild();
            if (bi != null)
            {
                FunUtil.SafePostEvent(EventHelper.HospitalChangeQueAction, bi.BuildingId);
            }
        }

        /// <summary>
        /// Subtracts count from the wounded stack, whereas the ArmyInfo overload sets the stack to
        /// the given Count. Unknown ids change nothing but still post the list.
        /// </summary>
        public void DoDimissedSoldier(int armyId, int count)
        {
            if (MapHospitalSoldier.ContainsKey(armyId))
            {
                MapHospitalSoldier[armyId].Count -= count;
            }

            FunUtil.SafePostEvent(EventHelper.InitHospitalListAction, _mapHospitalSoldier);
        }

        public void DoDimissedSoldier(ArmyInfo info)
        {
            if (info == null)
                return;
            if (MapHospitalSoldier.ContainsKey(info.ArmsId))
            {
                MapHospitalSoldier[info.ArmsId].Count = info.Count;
            }

            FunUtil.SafePostEvent(EventHelper.InitHospitalListAction, _mapHospitalSoldier);
        }

        /// <summary>
        /// Only the first Training queue in dictionary order is considered, since the loop breaks
        /// after it; its due time is UpdateTime + SingleTime.
        /// </summary>
        private InternalSyncEventData GetNextTreatSoldierInternalEvent(long updateTime)
        {
            long minTime = long.MaxValue;
            ArmyQueue queue = null;

            foreach (ArmyQueue armyQueueInfo in MapHospitalTreatQue.Values)
            {
                if (armyQueueInfo.Status == ArmyQueue.Types.ArmyQueueStatus.Training)
                {
                    if (armyQueueInfo.UpdateTime + armyQueueInfo.SingleTime < minTime)
                    {
                        minTime = armyQueueInfo.UpdateTime + armyQueueInfo.SingleTime;
                        queue = armyQueueInfo;
                    }

                    break;
                }
            }

            if (minTime > updateTime)
            {
                return null;
            }

            return new InternalTreatSoldierSingleFinishSyncEventData()
            {
                ArmyQueueInfo = queue,
                UpdateTime = minTime
            };
        }

        /// <summary>
        /// Subtracts each cured troop count from its wounded stack; unknown troop ids are skipped.
        /// </summary>
        public void TreatFinish(RepeatedField<ReqCureSoldierApply.Types.CureApply> armysInfos)
        {
            foreach (ReqCureSoldierApply.Types.CureApply armyInfo in armysInfos)
            {
                ArmyInfo armyInfoData = armyInfo.ArmyInfos;
                if (MapHospitalSoldier.ContainsKey(armyInfoData.ArmsId))
                {
                    MapHospitalSoldier[armyInfoData.ArmsId].Count -= armyInfoData.Count;
                }
            }

            FunUtil.SafePostEvent(EventHelper.InitHospitalListAction, _mapHospitalSoldier);
        }

        public void TreatFinish(int armyId, int count)
        {
        }

        /// <summary>
        /// Only queues with units both left and in total are kept. The sort follows the same
        /// two-pass pattern as GetArmyQueueListFromBuildingUid.
        /// </summary>
        public List<ArmyQueue> GetNextTreatSoldierQueue()
        {
            List<ArmyQueue> queues = new List<ArmyQueue>();
            foreach (ArmyQueue armyQueueInfo in MapHospitalTreatQue.Values)
            {
                if (armyQueueInfo.LeftCount <= 0)
                {
                    continue;
                }

                if (armyQueueInfo.TotalCount <= 0)
                {
                    continue;
                }

                queues.Add(armyQueueInfo);
            }

            queues.Sort((x, y) =>
            {
                if (x.EndTime > y.EndTime)
                {
                    return 1;
                }
                else if (x.EndTime < y.EndTime)
                {
                    return -1;
                }

                return 0;
            });

            queues.Sort((x, y) =>
            {
                bool xTraining = x.Status == ArmyQueue.Types.ArmyQueueStatus.Training;
                bool yTraining = y.Status == ArmyQueue.Types.ArmyQueueStatus.Training;
                if (xTraining != yTraining)
                {
                    return xTraining ? -1 : 1;
                }

                return x.EndTime.CompareTo(y.EndTime);
            });

            return queues;
        }

        /// <summary>
        /// Sums TotalTime over queues with units both left and in total.
        /// </summary>
        public long GetTotalTreatTime()
        {
            long totalTime = 0;
            foreach (ArmyQueue armyQueueInfo in MapHospitalTreatQue.Values)
            {
                if (armyQueueInfo.LeftCount <= 0)
                {
                    continue;
                }

                if (armyQueueInfo.TotalCount <= 0)
                {
                    continue;
                }

                totalTime += armyQueueInfo.TotalTime;
            }

            return totalTime;
        }

        /// <summary>
        /// Adds to time the TotalTime of every active queue except exceptId. Time 100 with other
        /// queues of 300 and 200 gives 600.
        /// </summary>
        public long GetTotalTreatLeft(long time, long exceptId)
        {
            foreach (ArmyQueue armyQueueInfo in MapHospitalTreatQue.Values)
            {
                if (armyQueueInfo.LeftCount <= 0)
                {
                    continue;
                }

                if (armyQueueInfo.TotalCount <= 0)
                {
                    continue;
                }

                if (armyQueueInfo.Id == exceptId)
                {
                    continue;
                }

                time += armyQueueInfo.TotalTime;
            }

            return time;
        }

        /// <summary>
        /// Follows the same flow as UpdateArmyQueueInfo, applied to treatment queues. On status 0
        /// the queue is removed. The next queue is then switched to Training, stamped, and fed back
        /// through this method, which stores it and posts TreatSoldierStatusChangedAction. The
        /// hospital building's work status is then set true, or false when no queue remains.
        /// </summary>
        public void UpdateTreatSoldierQueueInfo(ArmyQueue armyQueueInfo)
        {
            if (armyQueueInfo.Status == ArmyQueue.Types.ArmyQueueStatus.Training)
            {
                armyQueueInfo.EndTime = UpdateTime + armyQueueInfo.TotalTime - armyQueueInfo.PassTime;
                armyQueueInfo.StartTime = armyQueueInfo.EndTime - armyQueueInfo.TotalTime;
            }

            if (MapHospitalTreatQue.ContainsKey(armyQueueInfo.Id))
            {
                if ((int) armyQueueInfo.Status == 0)
                {
                    MapHospitalTreatQue.Remove(armyQueueInfo.Id);
                    FunUtil.SafePostEvent(EventHelper.TreatSoldierFinishedAction, armyQueueInfo);

                    //治疗结束，寻找下一个治疗队列
                    List<ArmyQueue> treatList = GetNextTreatSoldierQueue();

                    BuildingInfo bi = GetHospitalBuild();

                    if (treatList.Count > 0)
                    {
                        ArmyQueue armyQueue = treatList[0];
                        armyQueue.Status = ArmyQueue.Types.ArmyQueueStatus.Training;
                        armyQueue.UpdateTime = UpdateTime;
                        UpdateTreatSoldierQueueInfo(armyQueue);


                        if (bi != null)
                        {
                            HospitalManager.SetHostBuildingWorkStatus(this, bi.BuildingId,
                                armyQueue.Status == ArmyQueue.Types.ArmyQueueStatus.Training);
                        }
                    }
                    else if (treatList.Count == 0)
                    {
                        HospitalManager.SetHostBuildingWorkStatus(this, bi.BuildingId, false);
                    }
                }
                else if (armyQueueInfo.Status == ArmyQueue.Types.ArmyQueueStatus.Training)
                {
                    MapHospitalTreatQue[armyQueueInfo.Id] = armyQueueInfo;
                    FunUtil.SafePostEvent(EventHelper.TreatSoldierStatusChangedAction, armyQueueInfo);
                }
                else
                {
                    MapHospitalTreatQue[armyQueueInfo.Id] = armyQueueInfo;
                }
            }
            else
            {
                MapHospitalTreatQue[armyQueueInfo.Id] = armyQueueInfo;
                FunUtil.SafePostEvent(EventHelper.TreatSoldierAddedAction, armyQueueInfo);
            }
        }

        public ArmyQueue GetTreatQueueFromQueueId(long queueId)
        {
            if (MapHospitalTreatQue.ContainsKey(queueId))
            {
                return MapHospitalTreatQue[queueId];
            }

            return null;
        }

        public RepeatedField<ProtoItem> ItemData { get; private set; }

        public ResOpenRecruitPanel OpenRecruitPanelInfo { get; private set; }

        public void SetOpenRecruitPanelInfo(ResOpenRecruitPanel openRecruitPanel)
        {
            OpenRecruitPanelInfo = openRecruitPanel;
        }

        public void SetPlayItemData(RepeatedField<ProtoItem> _items)
        {
            ItemData = _items;
        }

        /// <summary>
        /// Compares the config Behavior string with the enum's name, so the table value has to
        /// spell it exactly.
        /// </summary>
        public List<ProtoItem> GetItemByBehavier(ItemBehavior ib)
        {
            List<ProtoItem> lsitems = new List<ProtoItem>();

            if (ItemData != null)
            {
                foreach (var item in ItemData)
                {
                    Item gds = GdsManager.Instance.GetGds<GdsItem>().GetItemById(item.ItemId);

                    if (gds.Behavior == ib.ToString())
                    {
                        lsitems.Add(item);
                    }
                }
            }

            return lsitems;
        }

        /// <summary>
        /// Returns the first owned item with that behaviour and a Param1 equal to cardid.
        /// </summary>
        public ProtoItem GetItemByBehavier(ItemBehavior ib, int cardid)
        {
            if (ItemData != null)
            {
                foreach (var item in ItemData)
                {
                    Item gds = GdsManager.Instance.GetGds<GdsItem>().GetItemById(item.ItemId);

                    if (gds.Behavior == ib.ToString() && gds.Param1 == cardid)
                    {
                        return item;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Matches items whose config Label equals the enum value.
        /// </summary>
        public List<ProtoItem> GetItemByType(ItemType it)
        {
            List<ProtoItem> lsitems = new List<ProtoItem>();

            if (ItemData != null)
            {
                foreach (var item in ItemData)
                {
                    Item gds = GdsManager.Instance.GetGds<GdsItem>().GetItemById(item.ItemId);
                    if (gds.Label == (int) it)
                    {
                        lsitems.Add(item);
                    }
                }
            }

            return lsitems;
        }

        /// <summary>
        /// The first push adopts the list and marks every item new. Later pushes match by item Id:
        /// a count of 0 or less removes the item, otherwise it is replaced, and unseen items are
        /// appended as new. The badge and army queue states are refreshed afterwards.
        /// </summary>
        public void OnItemUpdate(byte[] data)
        {
            PushUserItems pui = PushUserItems.Parser.ParseFrom(data);

            if (ItemData == null)
            {
                ItemData = pui.Items;
                foreach (var p in ItemData)
                {
                    p.IsNew = 1;
                }
            }
            else
            {
                foreach (var p in pui.Items)
                {
                    bool flag = false;

                    for (int i = 0; i < ItemData.Count; i++)
                    {
                        if (p.Id == ItemData[i].Id)
                        {
                            flag = true;
                            if (p.Count <= 0)
                            {
                                ItemData.RemoveAt(i);
                            }
                            else
                            {
                                ItemData[i] = p;
                            }

                            break;
                        }
                    }

                    if (!flag)
                    {
                        p.IsNew = 1;
                        ItemData.Add(p);
                    }
                }
            }

            FunUtil.SafePostEvent(EventHelper.ItemUpdate);
            UpdateNewGet();
            UpdateAllArmyQueueStatus();
        }

        public List<ProtoItem> GetItemBySpeedType(SpeedType st)
        {
            List<ProtoItem> lsitems = new List<ProtoItem>();

            if (ItemData != null)
            {
                foreach (var item in ItemData)
                {
                    Item gds = GdsManager.Instance.GetGds<GdsItem>().GetItemById(item.ItemId);
                    if (gds.Behavior == ItemBehavior.SpeedItem.ToString() && gds.Param1 == (int) st)
                    {
                        lsitems.Add(item);
                    }
                }
            }

            return lsitems;
        }

        /// <summary>
        /// Scans the whole item table rather than owned items. A param1 above 0 also requires a
        /// matching Param1.
        /// </summary>
        public List<Item> GetGdsItemByBehavior(string behavior, int param1 = 0)
        {
            List<Item> lsitems = new List<Item>();

            foreach (var item in GdsManager.Instance.GetGds<GdsItem>().GetAllItem().Values)
            {
                if (param1 > 0 && item.Param1 != param1)
                    continue;

                if (item.Behavior == behavior)
                {
                    lsitems.Add(item);
                }
            }

            return lsitems;
        }

        public List<Item> GetGdsItemBySpeedType(SpeedType st)
        {
            return GetGdsItemByBehavior(ItemBehavior.SpeedItem.ToString(), (int) st);
        }

        public ProtoItem GetProtoItemByCfgId(int itemid)
        {
            if (ItemData != null)
            {
                foreach (var item in ItemData)
                {
                    if (item.ItemId == itemid)
                    {
                        return item;
                    }
                }
            }

            return null;
        }

        public ProtoItem GetProtoItemByUId(long itemUid)
        {
            if (ItemData != null)
            {
                foreach (var item in ItemData)
                {
                    if (item.Id == itemUid)
                    {
                        return item;
                    }
                }
            }

            return null;
        }

        public int GetItemNumByUid(long itemUid)
        {
            if (ItemData != null)
            {
                foreach (var item in ItemData)
                {
                    if (item.Id == itemUid)
                    {
                        return item.Count;
                    }
                }
            }

            return 0;
        }

        public int GetItemNumByCgfId(int itemCfgId)
        {
            if (ItemData != null)
            {
                foreach (var item in ItemData)
                {
                    if (item.ItemId == itemCfgId)
                    {
                        return item.Count;
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// The badge count is the sum of new items, new weapons and new out-building stacks.
        /// </summary>
        public void UpdateNewGet()
        {
            int count = GetNewItemCount() + GetNewWeaponCount() + GetNewOutBuildingCount();
            FunUtil.SafePostEvent(EventHelper.ItemNewGet, count);
        }

        public int GetNewItemCount()
        {
            int count = 0;

            if (ItemData != null)
            {
                foreach (var item in ItemData)
                {
                    if (item.IsNew == 1)
                        count++;
                }
            }

            return count;
        }

        public List<ProtoItem> GetExpItem()
        {
            List<ProtoItem> itemlist = new List<ProtoItem>();

            if (ItemData != null)
            {
                foreach (var m in ItemData)
                {
                    Item info = GdsManager.Instance.GetGds<GdsItem>().GetItemById(m.ItemId);
                    if (info.Behavior == ItemBehavior.ExpItem.ToString())
                    {
                        itemlist.Add(m);
                    }
                }
            }

            return itemlist;
        }

        public List<ProtoItem> GetItemByResourceType(ResourceType ty)
        {
            List<ProtoItem> itemlist = new List<ProtoItem>();

            if (ItemData != null)
            {
                foreach (var m in ItemData)
                {
                    Item info = GdsManager.Instance.GetGds<GdsItem>().GetItemById(m.ItemId);
                    if (info.Behavior == ItemBehavior.ResourceItem.ToString() && info.Param1 == (int) ty)
                    {
                        itemlist.Add(m);
                    }
                }
            }

            return itemlist;
        }

        /// <summary>
        /// Spends only from the first stack with that config id, so the call fails when that stack
        /// is short even if others would cover the cost. A stack brought to 0 stays in ItemData.
        /// </summary>
        public bool CostItem(int itemid, int useNum)
        {
            ProtoItem itemdata = GetProtoItemByCfgId(itemid);

            if (itemdata != null && itemdata.Count >= useNum)
            {
                itemdata.Count = itemdata.Count - useNum;
                FunUtil.SafePostEvent(EventHelper.ItemUpdate);
                return true;
            }

            return false;
        }

        /// <summary>
        /// The item config id comes from row 1 of GdsSetting; a 0 there returns null.
        /// </summary>
        public ProtoItem GetMoveCityProtoItem()
        {
            int moveItemCfgId = GdsManager.Instance.GetGds<GdsSetting>().GetItemById(1).MoveCityNeedItem;
            if (moveItemCfgId != 0 && ItemData != null)
            {
                foreach (var item in ItemData)
                {
                    if (item.ItemId == moveItemCfgId)
                    {
                        return item;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Picks the owned speed item of that type with the smallest Param3, falling back to
        /// SpeedType.Normal items; returns null when neither exists.
        /// </summary>
        public ProtoItem GetPropSpeedItemByType(SpeedType type)
        {
            List<ProtoItem> itemList = GetItemBySpeedType(type);

            if (itemList.Count > 0)
            {
                itemList.Sort(SpeedTimeSort);

                return itemList[0];
            }

            var normalitem = GetItemBySpeedType(SpeedType.Normal);
            if (normalitem.Count > 0)
            {
                normalitem.Sort(SpeedTimeSort);

                return normalitem[0];
            }

            return null;
        }

        /// <summary>
        /// Ascending comparer on config Param3; items with equal Param3 compare as equal.
        /// </summary>
        private int SpeedTimeSort(ProtoItem item1, ProtoItem item2)
        {
            Item itemGds1 = GdsManager.Instance.GetGds<GdsItem>().GetItemById(item1.ItemId);
            Item itemGds2 = GdsManager.Instance.GetGds<GdsItem>().GetItemById(item2.ItemId);

            if (itemGds1.Param3 > itemGds2.Param3)
            {
                return 1;
            }

            if (itemGds1.Param3 < itemGds2.Param3)
            {
                return -1;
            }

            return 0;
        }

        public MapField<long, MarchInfo> MarchInfoData { get; private set; }

        /// <summary>
        /// Clears the previous map before taking the new one, then posts a plain Dictionary copy of
        /// it.
        /// </summary>
        public void SetMarchInfoData(MapField<long, MarchInfo> marchInfoData)
        {
            if (MarchInfoData != null)
            {
                MarchInfoData.Clear();
            }

            MarchInfoData = marchInfoData;

            //刷数据
            Dictionary<long, MarchInfo> dictMarch = MarchInfoData.ToDictionary(p => p.Key,
                p => p.Value);
            FunUtil.SafePostEvent(EventHelper.OnMyMarchListUpdate, dictMarch);
        }

        /// <summary>
        /// Ignores null. Otherwise the old list is cleared before being replaced, so an earlier
        /// reference ends up empty.
        /// </summary>
        public void SetCollectionCoordData(RepeatedField<CollectionMarkInfo> data)
        {
            if (data == null)
            {
                return;
            }

            CollectionCoordMarkList.Clear();

            CollectionCoordMarkList = data; //刷新
        }

        /// <summary>
        /// Removes the first mark with the same PositionId.
        /// </summary>
        public void RemoveCollectionCoord(CollectionMarkInfo data)
        {
            if (CollectionCoordMarkList.Count <= 0 || data == null)
            {
                return;
            }

            foreach (var item in CollectionCoordMarkList)
            {
                if (item.PositionId == data.PositionId)
                {
                    CollectionCoordMarkList.Remove(item);
                    break;
                }
            }
        }

        public bool CollectionMarkContains(CollectionMarkInfo data)
        {
            if (CollectionCoordMarkList.Count <= 0 || data == null)
            {
                return false;
            }

            foreach (var item in CollectionCoordMarkList)
            {
                if (item.PositionId == data.PositionId)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Replaces the first mark with the same PositionId; unknown positions are not added.
        /// </summary>
        public void ChangeOneCollectionData(CollectionMarkInfo data)
        {
            if (CollectionCoordMarkList.Count <= 0 || data == null)
            {
                return;
            }

            for (int i = 0; i < CollectionCoordMarkList.Count; i++)
            {
                CollectionMarkInfo item = CollectionCoordMarkList[i];

                if (item.PositionId == data.PositionId)
                {
                    CollectionCoordMarkList[i] = data;
                    break;
                }
            }
        }

        /// <summary>
        /// Adds the mark only when no mark with the same PositionId exists.
        /// </summary>
        public void AddCollectionCoord(CollectionMarkInfo data)
        {
            if (data == null)
            {
                return;
            }

            if (!CollectionMarkContains(data))
            {
                CollectionCoordMarkList.Add(data);
            }
        }

        public RepeatedField<CollectionMarkInfo> CollectionCoordMarkList = new RepeatedField<CollectionMarkInfo>();

        /// <summary>
        /// Reads the coordinate stored in player data, which SetSelfPoint updates together with
        /// Coord.
        /// </summary>
        public TilePoint GetSelfWorldPoint()
        {
            return new TilePoint(_playerinfo.Data.Coord);
        }

        public void SetSelfPoint(TilePoint selfPoint)
        {
            _playerinfo.Data.Coord = selfPoint.ToProto();

            Coord = selfPoint;
        }

        public MapField<long, int> ViewFormationMap = new MapField<long, int>();

        /// <summary>
        /// Maps command ids 1490 and 1491 to activity id 1, the key SetGiftMoneyActivity stores
        /// under.
        /// </summary>
        protected Dictionary<int, int> DicCmdMapToActivityId = new Dictionary<int, int>()
        {
            //签到画面1490
            //累积充值1491
            {1490, 1},
            {1491, 1},
        };

        protected Dictionary<int, IMessage> DicActivities = new Dictionary<int, IMessage>();

        /// <summary>
        /// Stores the message under activity id 1, replacing any previous one.
        /// </summary>
        public void SetGiftMoneyActivity(IMessage activity)
        {
            if (DicActivities.ContainsKey(1))
            {
                DicActivities[1] = activity;
            }
            else
            {
                DicActivities.Add(1, activity);
            }
        }

        /// <summary>
        /// Returns null when no message is stored for that id or the stored one is of another type,
        /// because of the as cast.
        /// </summary>
        public T GetActivityDataById<T>(EmActivityType activityType) where T : class, IMessage
        {
            int id = (int) activityType;
            if (DicActivities.ContainsKey(id))
            {
                return DicActivities[id] as T;
            }

            return null;
        }

        /// <summary>
        /// Resolves the command through DicCmdMapToActivityId first; an unmapped command looks up
        /// EmActivityType.None.
        /// </summary>
        public T GetActivityDataById<T>(CmdWrapper.Types.CmdType cmd) where T : class, IMessage
        {
            int id = (int) GetActivityType((int) cmd);
            if (DicActivities.ContainsKey(id))
            {
                return DicActivities[id] as T;
            }

            return null;
        }

        public EmActivityType GetActivityType(int cmd)
        {
            if (DicCmdMapToActivityId.ContainsKey(cmd))
            {
                return (EmActivityType) DicCmdMapToActivityId[cmd];
            }

            return EmActivityType.None;
        }
    }
}
