/*
 * Shows a ring of action buttons around a selected city building. The owner first gives the
 * building's model view through SetData(bbmv), then the event ids through SetData(ids). Each id is
 * looked up in GdsEventData to set one slot's icon and enable state. An upgrading building also
 * gets a per-second countdown that switches to the free sprite once the remaining time drops below
 * BaseFreeTime. A click either forwards the slot index through CircleClickAction or runs BtnClick,
 * and the ring destroys itself in both cases.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.NetManager;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.ModelView.Building;
using Assets.CustomAssets.Scripts.ModelView.Ui;
using CustomAssets.Scripts.ModelView.Ui.BuildingListView;
using Assets.CustomAssets.Scripts.View.Building;
using Assets.CustomAssets.Scripts.View.Ui.Components;
using Assets.CustomAssets.Scripts.View.UiManager;
using System;
using System.Collections;
using System.Collections.Generic;
using CustomAssets.Scripts.Foundation.VersionBranch;
using CustomAssets.Scripts.ModelView.Ui.BackPack;
using Assets.CustomAssets.Scripts.Foundation.Sound;
using Com.Albetro.Cod.Protocol;
using Google.Protobuf.Collections;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.InnerCity
{
    //点击建筑展示的环绕按钮
    public class InnerCityCircle : MonoBehaviour
    {
        /// <summary>
        /// Static, so every ring instance shares it; when SendIndex is true, subscribers get the
        /// clicked slot index from whichever ring is open.
        /// </summary>
        public static Action<int> CircleClickAction;
        [SerializeField]
        public InnerCityCircleBtn[] Btns;
        /// <summary>
        /// Chooses the click path in ClickBtnIndex: true sends only the index to CircleClickAction,
        /// false runs BtnClick for the mapped event id.
        /// </summary>
        public bool SendIndex = true;
        /// <summary>
        /// One instance is reused for every BuildingDetailView open; BtnClick overwrites Bbmv and
        /// Type before each open, and LoadSceneCompletFromBuilding reopens it with whatever it last
        /// held.
        /// </summary>
        private BuildingDetailData _curBuildingDetailData = new BuildingDetailData();
        /// <summary>
        /// Sound names are turned into strings once per ring, for the Build and BuildEstablished
        /// actions.
        /// </summary>
        private string _defaultBuildImediatelySound = AudioNameEnum.City_Default_BuildImediately.ToString();
        private string _defaultBuildEstablishedSound = AudioNameEnum.City_Default_BuildEstablished.ToString();

        #region 加速建造 
        /// <summary>
        /// Building the ring acts on. SetData(BuildingBaseModelView) must set it before
        /// SetData(ids), because ShowBtn reads it for the BuildAccelerate, BuildEstablished and
        /// Build events.
        /// </summary>
        private BuildingBaseModelView _bbmv;
        /// <summary>
        /// Event ids from the last ShowBtn call; a clicked slot's Index selects one of them.
        /// </summary>
        private RepeatedField<int> _ids;
        private CircleType _currentCircleType;

        /// <summary>
        /// Seconds elapsed since the upgrade started; each CountCheck tick adds one.
        /// </summary>
        private int _currentcount;
        /// <summary>
        /// Whole upgrade duration in seconds; it stays fixed for one countdown.
        /// </summary>
        private int _totalcount;

        /// <summary>
        /// Slot whose icon and gold label CountCheck changes when the free threshold is reached.
        /// </summary>
        private InnerCityCircleBtn _countdownImg;
        /// <summary>
        /// Handle of the running countdown, or null; it is started and stopped through Utility
        /// rather than on this component.
        /// </summary>
        private Coroutine _countCor;
        #endregion

        #region 生命周期
        /// <summary>
        /// Runs when the ring is deactivated and also when Destroy removes it, so the countdown
        /// started through Utility stops with the ring.
        /// </summary>
        private void OnDisable()
        {
            Clean();
        }
        #endregion

        #region 初始化
        //初始化展示言按钮的图片 有建造中和解锁中的 要走按钮上的时间改变逻辑
        public void SetData(RepeatedField<int> ids)
        {
            // Each call lays the slots out again for the new id list.
            ShowBtn(ids); 
        }

        public void SetData(BuildingBaseModelView bbmv)
        {
            // Only stores the reference; nothing is redrawn until SetData(ids) runs.
            _bbmv = bbmv;
        }

        /// <summary>
        /// Number of slots available, which is the most ids SetData(ids) can show.
        /// </summary>
        public int GetBtnCount()
        {
            return Btns.Length;
        }
        /// <summary>
        /// Stops any earlier countdown first, then sets up slot i for ids[i]: guide name, click
        /// callback, icon and text, then state for its event. Slots past ids.Count are left
        /// untouched, and ids with no GdsEventData row get only their name, callback and icon.
        /// </summary>
        private void ShowBtn(RepeatedField<int> ids)
        {
            _ids = ids;
            Clean();
            for (var i = 0; i < ids.Count; i++)
            {
                var btn = Btns[i];
                btn.SetName("Circle_" + ids[i]);//配置指引引导点击按钮
                // Every slot shares ClickBtnIndex and reports its own serialized Index, so that
                // Index must equal the slot's position for _ids[index] to map back to the right
                // id.
                btn.CircleBtnClick = ClickBtnIndex;
                var id = _ids[i];
                btn.SetIcon(id);
                var event_data = GdsManager.Instance.GetGds<GdsEventData>().GetItemById(id);
                if (event_data != null)
                {
                    switch (@event_data.Event)
                    {
                        case (int) CircleType.BuildAccelerate:
                            // Only an upgrading building gets the countdown; otherwise the
                            // accelerate slot keeps just its icon.
                            if (_bbmv.IsUpgrading)
                            {
                                // Times are integer-divided by 1000 so the counters advance one
                                // step per WaitForSeconds(1). Example: start 1000000, end 1600000,
                                // server time 1100000 gives s=1000, e=1600, c=100 elapsed and
                                // totalcount=600.
                                var s = (int) (_bbmv.StartTime/1000);
                                var e = (int) (_bbmv.EndTime/1000);
                                var c = (int) (Utility.GetServerTime()/1000) - s;
                                var totalcount = e - s;
                                // Called before the threshold test below because it sets
                                // _currentcount and _totalcount, which that test reads.
                                StartSpeedUpCountDown(c, totalcount, btn);
                                // Gold is charged only for time beyond the free window, so the
                                // price countdown starts at remaining minus BaseFreeTime; with the
                                // example numbers that is 500 - BaseFreeTime seconds.
                                btn.SetTime(totalcount - c - ClientSyncConsts.Building.BaseFreeTime, SpeedType.Building);
                                // If the upgrade is already inside the free window when the ring
                                // opens, the gold cost is hidden at once instead of after the
                                // first tick.
                                if (_totalcount - _currentcount < ClientSyncConsts.Building.BaseFreeTime)
                                {
                                    btn.ShowGold(false);
                                }
                            }
                            break;

                        case (int) CircleType.BuildEstablished:
                            // Established placement needs both a placeable spot and a passing
                            // building-queue check from BuildingManager; immediate Build below
                            // checks only the spot.
                            btn.SetBtnInteractable(_bbmv.CanPlace && BuildingManager.CheckBuildingQueueCountVaild(PlayerModel.PlayerData));
                            break;

                        case (int) CircleType.Build:
                            btn.SetBtnInteractable(_bbmv.CanPlace);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Stops any running countdown first, so only one coroutine updates one slot at a time.
        /// </summary>
        private void StartSpeedUpCountDown(int current,int total,InnerCityCircleBtn btn)
        {
            if (_countCor != null)
            {
                Utility.UtilityStopCoroutine(_countCor);
            }
            _currentcount = current;
            _totalcount = total;
            _countdownImg = btn;
            _countCor = Utility.UtilityStartCoroutine(CoundDownEvent());
        }

        /// <summary>
        /// Ticks once, then waits a second, with no exit of its own; it ends only when CountCheck,
        /// StartSpeedUpCountDown or Clean stops it.
        /// </summary>
        private IEnumerator CoundDownEvent()
        {
            while (true)
            {
                CountCheck();
                yield return new WaitForSeconds(1);
            }
        }

        /// <summary>
        /// Adds one elapsed second, then compares the remaining seconds with BaseFreeTime. With
        /// total 600 and start 100, the remaining time falls from 499 by one per tick until it is
        /// below BaseFreeTime. Then the slot switches to the free sprite, hides its gold, and the
        /// countdown stops and drops its handle.
        /// </summary>
        private void CountCheck()
        {
            _currentcount++;
            if (_totalcount - _currentcount < ClientSyncConsts.Building.BaseFreeTime)
            {
                _countdownImg.GetImg().sprite = CODUtil.GetInnerCircleSpriteByName("free");
                _countdownImg.ShowGold(false);
                // Resized after the sprite swap so the image takes the free sprite's own size.
                _countdownImg.GetImg().SetNativeSize();
                if (_countCor != null)
                {
                    Utility.UtilityStopCoroutine(_countCor);
                }
                _countCor = null;
            }
        }
        #endregion

        #region 按钮逻辑
        //获取返回的索引值
        private void ClickBtnIndex(int index)
        {
            // On this path, listeners decide what the index means; the ring still closes itself.
            if (SendIndex)
            {
                Utility.SafePostEvent(CircleClickAction, index);
                Destroy(gameObject);
            }
            else
            {
                // Maps the slot index back to its event id; the index must be below the number of
                // ids from the last ShowBtn.
                BtnClick(_ids[index]);
            }
        }
        #endregion

        /// <summary>
        /// Clears the building's selection and schedules the ring's destruction before acting.
        /// Unity's Destroy takes effect at the end of the frame, so the rest of this method still
        /// runs with _bbmv. A button id with no table row, or an Event value with no case, is
        /// logged as an error.
        /// </summary>
        private void BtnClick(int btnid)
        {
            _bbmv.Select = false;
            Destroy(gameObject);
            var event_data = GdsManager.Instance.GetGds<GdsEventData>().GetItemById(btnid);
            if (event_data != null)
            {
                switch (@event_data.Event)
                {
                    //移动
                    case (int) CircleType.Move:
                        PlayerNetManager.NotifyDecorationBuildingPickup(_bbmv.Id);
                        SoundManager.PlayAudioEffect(AudioNameEnum.City_Default_PickUpBuilding.ToString());
                        break;

                    //打开详情
                    case (int)CircleType.LevelUp:
                        {
                            _curBuildingDetailData.Bbmv = _bbmv;
                            _curBuildingDetailData.Type = BuildingDetailType.Detail;
                            // Records the building UI mode on CityView before the detail window
                            // opens; the Upgrade and SubBuild cases do the same with their own
                            // detail type.
                            CityView.CurUiModelType = UIModelType.Building;
                            CODWindowManager.Instance.Open(UiViewEnum.BuildingDetailView, _curBuildingDetailData, WindowLayer.Window,
                            WindowAni.DefaultOpen);
                        }
                        break;

                    case (int) CircleType.Build:
                        {
                            SoundManager.PlayAudioEffect(_defaultBuildImediatelySound);
                            // Build and BuildEstablished send the same request; the last argument
                            // is true here for immediate build and false for established
                            // placement.
                            PlayerNetManager.NotifyBuildingBuild(_bbmv.BuildingTypeId, _bbmv.XCoord, _bbmv.YCoord,
                                _bbmv.BuildingDirection, true);
                        }
                        break;

                    //加速建筑升级
                    case (int)CircleType.BuildAccelerate:
                        {
                            // Upgrading building: a free speed-up when little time is left,
                            // otherwise the speed-up window. Not upgrading: the window opens only
                            // for a working building and lists just its queue.
                            if (_bbmv.IsUpgrading)
                            {
                                var item = new ItemSpeedOpen();
                                item.Id = _bbmv.Id;
                                item.Sender = SpeedUpSender.Building;
                                item.Speedtype = SpeedType.Building;
                                item.EndTime = (int) (_bbmv.EndTime/1000);
                                item.StartTime = (int) (_bbmv.StartTime/1000);
                                item.TotalTime = (int) (_bbmv.TotalTime/1000);
                                // Remaining seconds are end time minus server time, both in whole
                                // seconds; for example 1600 - 1550 = 50, and if 50 is below
                                // BaseFreeTime the free request is sent with zero costs and no
                                // window.
                                if ((int) (_bbmv.EndTime/1000) - (int) (Utility.GetServerTime()/1000) < ClientSyncConsts.Building.BaseFreeTime)
                                {
                                    var costType =
                                        Com.Albetro.Cod.Protocol.NotifyBuildingSpeedup.Types.SpeedupCostType.TypeFree;
                                    PlayerNetManager.NotifyBuildingSpeedUp(_bbmv.Id, costType, 0, 0);
                                }
                                else
                                {
                                    var list = new List<ItemSpeedOpen>();
                                    list.Add(item);
                                    // A working building also adds its queue entry from
                                    // GetWorkIso, so one window can offer speed-ups for both the
                                    // upgrade and the queue.
                                    if (_bbmv.Working)
                                    {
                                        list.Add(GetWorkIso());
                                    }
                                    CODWindowManager.Instance.Open(UiViewEnum.ItemSpeedUpView, list, WindowLayer.Popup,WindowAni.DefaultOpen);
                                }
                            }
                            else
                            {
                                if (_bbmv.Working)
                                {
                                    var workIso = GetWorkIso();
                                    List<ItemSpeedOpen> workList = new List<ItemSpeedOpen>();
                                    workList.Add(workIso);
                                    CODWindowManager.Instance.Open(UiViewEnum.ItemSpeedUpView, workList, WindowLayer.Popup, WindowAni.DefaultOpen);
                                }
                            }
                        }
                        break;

                    case (int)CircleType.BuildUpgrade:
                        {
                            _curBuildingDetailData.Bbmv = _bbmv;
                            _curBuildingDetailData.Type = BuildingDetailType.Upgrade;
                            CityView.CurUiModelType = UIModelType.Building;
                            CODWindowManager.Instance.Open(UiViewEnum.BuildingDetailView, _curBuildingDetailData, WindowLayer.Window,
                            WindowAni.DefaultOpen);
                        }
                        break;
                    //子建筑建造
                    case (int) CircleType.SubBuild:
                        {
                            _curBuildingDetailData.Bbmv = _bbmv;
                            _curBuildingDetailData.Type = BuildingDetailType.SubBuild;
                            CityView.CurUiModelType = UIModelType.Building;
                            CODWindowManager.Instance.Open(UiViewEnum.BuildingDetailView, _curBuildingDetailData, WindowLayer.Window,
                            WindowAni.DefaultOpen);
                        }
                        break;

                    //取消建筑
                    case (int) CircleType.BuildDelete:
                        CityView.CancleInitBuilding();
                        break;

                    case (int) CircleType.BuildEstablished:
                        {
                            SoundManager.PlayAudioEffect(_defaultBuildEstablishedSound);
                            PlayerNetManager.NotifyBuildingBuild(_bbmv.BuildingTypeId, _bbmv.XCoord, _bbmv.YCoord,
                                _bbmv.BuildingDirection, false);
                        }
                        break;

                    //快速收取
                    case (int) CircleType.QuickResource:
                        PlayerNetManager.NotifyBuildingRec(_bbmv.Id);
                        break;

                    //快捷按钮 士兵列表
                    case (int) CircleType.ArmyQuickOpen:
                        {
                            // Picks the production tab from the building type; Barrack and any
                            // type not listed open on Soldier.
                            CityView.CurUiModelType = UIModelType.Army;
                            var od = new SoldierOpenData();
                            od.BBmv = _bbmv;
                            switch (_bbmv.GdsBuildingBasic.TypeId)
                            {
                                case (int) BuildingTypeEnum.Tank://坦克士兵
                                    od.CurrentArmsType = ArmsType.Tank;
                                    break;

                                case (int) BuildingTypeEnum.ShootingRange://枪械士兵
                                    od.CurrentArmsType = ArmsType.Machine;
                                    break;

                                case (int) BuildingTypeEnum.Plane://飞机士兵
                                    od.CurrentArmsType = ArmsType.Plane;
                                    break;

                                case (int) BuildingTypeEnum.Barrack://普通士兵
                                default:
                                    od.CurrentArmsType = ArmsType.Soldier;
                                    break;
                            }
                            CODWindowManager.Instance.Open(UiViewEnum.SoldierProductionView, od, WindowLayer.Window,
                            WindowAni.DefaultOpen);
                        }
                        break;

                    // ArmyTrain and SpceStation are matched but do nothing, which also keeps them
                    // out of the default error log.
                    case (int)CircleType.ArmyTrain:
                        break;

                    case (int) CircleType.DefendFormation:
                        // Closes every window and records Defend on PlayerData before the
                        // formation scene loads.
                        CODWindowManager.Instance.CloseAll();
                        PlayerModel.PlayerData.BattleFormationType = FormationType.Defend;
                        Singleton<SceneLoadManager>.Instance.LoadScene(SceneStateEnum.PvpFormationEnter);
                        break;

                    //快捷按钮 碎片列表
                    case (int) CircleType.QuickSlice:
                        CODWindowManager.Instance.Open(UiViewEnum.GaChaView, null, WindowLayer.Window,
                        WindowAni.DefaultOpen);
                        break;

                    case (int) CircleType.ArmyList:
                        {
                            CODWindowManager.Instance.Open(UiViewEnum.SoldierListView, null, WindowLayer.Window,
                            WindowAni.DefaultOpen);
                        }
                        break;

                    case (int)CircleType.ArmyCure:
                        {
                            CODWindowManager.Instance.Open(UiViewEnum.HospitalNewView, null, WindowLayer.Window,
                            WindowAni.DefaultOpen);
                        }
                        break;

                    case (int) CircleType.SpceStation:
                        break;

                    // Rotation cycles Up to Left, Left to Down, Down to Right and Right to Up.
                    // A building that is not yet placed (Init or WaitToPlace)
                    // turns locally; a placed one sends a move with the same coordinates and the
                    // new direction.
                    case (int) CircleType.RotateRight:
                        if (_bbmv.BuildingDirection == BuildingDirection.Up)
                        {
                            if (_bbmv.Init || _bbmv.WaitToPlace)
                            {
                                _bbmv.SetDirection(BuildingDirection.Left);
                            }
                            else
                            {
                                PlayerNetManager.NotifyBuildingMove(_bbmv.Id, _bbmv.XCoord, _bbmv.YCoord,
                                    BuildingDirection.Left);
                            }
                            // Selects the building again after the deselection at the start of
                            // BtnClick, on both the local and the network path.
                            _bbmv.SetSelect(true);
                        }
                        else if (_bbmv.BuildingDirection == BuildingDirection.Left)
                        {
                            if (_bbmv.Init || _bbmv.WaitToPlace)
                            {
                                _bbmv.SetDirection(BuildingDirection.Down);
                            }
                            else
                            {
                                PlayerNetManager.NotifyBuildingMove(_bbmv.Id, _bbmv.XCoord, _bbmv.YCoord,
                                    BuildingDirection.Down);
                            }
                            _bbmv.SetSelect(true);
                        }
                        else if (_bbmv.BuildingDirection == BuildingDirection.Down)
                        {
                            if (_bbmv.Init || _bbmv.WaitToPlace)
                            {
                                _bbmv.SetDirection(BuildingDirection.Right);
                            }
                            else
                            {
                                PlayerNetManager.NotifyBuildingMove(_bbmv.Id, _bbmv.XCoord, _bbmv.YCoord,
                                    BuildingDirection.Right);
                            }
                            _bbmv.SetSelect(true);
                        }
                        else if (_bbmv.BuildingDirection == BuildingDirection.Right)
                        {
                            if (_bbmv.Init || _bbmv.WaitToPlace)
                            {
                                _bbmv.SetDirection(BuildingDirection.Up);
                            }
                            else
                            {
                                PlayerNetManager.NotifyBuildingMove(_bbmv.Id, _bbmv.XCoord, _bbmv.YCoord,
                                    BuildingDirection.Up);
                            }
                            _bbmv.SetSelect(true);
                        }
                        break;

                    case (int) CircleType.PlaceArchitecture:
                        // Places the decoration at its current coordinates and direction.
                        PlayerNetManager.NotifyDecorationBuildingPlace(_bbmv.Id, _bbmv.XCoord, _bbmv.YCoord,
                            _bbmv.BuildingDirection);
                        SoundManager.PlayAudioEffect(AudioNameEnum.City_Default_PlacingBuilding.ToString());
                        break;
                   
                    case (int) CircleType.HelpTip:
                        CODWindowManager.Instance.Open(UiViewEnum.AncillaryHandbookView, null, WindowLayer.Window,
                            WindowAni.DefaultOpen);
                        break;
                   
                    default:
                        // A table row exists, but its Event value matches no CircleType case.
                        Debug.LogError("按钮事件没有配置!!!EventId:" + @event_data.Event);
                        break;
                }
            }
            else
            {
                // No GdsEventData row exists for this button id.
                Debug.LogError("按钮事件没有配置!!!BtnId:" + btnid);
            }
        }

        /// <summary>
        /// Builds the same SoldierOpenData as the ArmyQuickOpen case and opens the production
        /// window; the string argument is not read.
        /// </summary>
        private void LoadSceneCompletFromTraining(string obj)
        {
            var od = new SoldierOpenData();
            od.BBmv = _bbmv;
            switch (_bbmv.GdsBuildingBasic.TypeId)
            {
                case (int) BuildingTypeEnum.Tank://坦克士兵
                    od.CurrentArmsType = ArmsType.Tank;
                    break;

                case (int) BuildingTypeEnum.ShootingRange://枪械士兵
                    od.CurrentArmsType = ArmsType.Machine;
                    break;

                case (int) BuildingTypeEnum.Plane://飞机士兵
                    od.CurrentArmsType = ArmsType.Plane;
                    break;

                case (int) BuildingTypeEnum.Barrack://普通士兵
                default:
                    od.CurrentArmsType = ArmsType.Soldier;
                    break;
            }
            CODWindowManager.Instance.Open(UiViewEnum.SoldierProductionView, od, WindowLayer.Window,
            WindowAni.DefaultOpen);
        }

        /// <summary>
        /// Reopens BuildingDetailView with the shared detail data, so it shows whatever Bbmv and
        /// Type BtnClick last wrote; the string argument is not read.
        /// </summary>
        private void LoadSceneCompletFromBuilding(string obj)
        {
            CODWindowManager.Instance.Open(UiViewEnum.BuildingDetailView, _curBuildingDetailData, WindowLayer.Window,
                WindowAni.DefaultOpen);
        }

        /// <summary>
        /// 获取队列对应建筑的快捷按钮
        /// </summary>
        /// <returns>The work iso.</returns>
        private ItemSpeedOpen GetWorkIso()
        {
            // Army buildings use the first army queue tied to this building's id, and the hospital
            // uses the first of the next treatment queues. Any other type, or an empty queue,
            // returns null.
            switch (_bbmv.GdsBuildingBasic.TypeId)
            {
                case (int) BuildingTypeEnum.Barrack://普通士兵
                case (int) BuildingTypeEnum.Tank://坦克士兵
                case (int) BuildingTypeEnum.ShootingRange://枪械士兵
                case (int) BuildingTypeEnum.Plane://飞机士兵
                {
                    var armyQueue = PlayerModel.PlayerData.GetArmyQueueListFromBuildingUid(_bbmv.Id);
                    // A null or empty queue list falls through to the null result.
                    if (armyQueue != null && armyQueue.Count > 0)
                    {
                        var ar = armyQueue[0];
                        return new ItemSpeedOpen()
                        {
                            EndTime = (int) (ar.EndTime/1000),
                            StartTime = (int) (ar.StartTime/1000),
                            TotalTime = (int) (ar.TotalTime/1000),
                            Sender = SpeedUpSender.SoldierProduction,
                            Speedtype = SpeedType.TrainSoldier,
                            Id = ar.Id
                        };
                    }
                }
                    break;
                case (int) BuildingTypeEnum.Hospital://医院
                {
                    List<Com.Albetro.Cod.Protocol.ArmyQueue> treatSoldierQueueList = PlayerModel.PlayerData.GetNextTreatSoldierQueue();
                    if (treatSoldierQueueList.Count > 0)
                    {
                        var treatSoldierQueue = treatSoldierQueueList[0];
                        if (treatSoldierQueue != null)
                        {
                            // EndTime has the remaining treatment time from GetTotalTreatLeft
                            // added before the division; for example 500000 plus 200000 becomes
                            // 700 seconds.
                            var remainTs = PlayerModel.PlayerData.GetTotalTreatLeft(0, treatSoldierQueue.Id);
                            return new ItemSpeedOpen()
                            {
                                EndTime = (int) ((treatSoldierQueue.EndTime + remainTs)/1000),
                                StartTime = (int) (treatSoldierQueue.StartTime/1000),
                                TotalTime = (int) (treatSoldierQueue.TotalTime/1000),
                                Sender = SpeedUpSender.WoundedSoldier,
                                Speedtype = SpeedType.WoundedSoldier,
                                Id = treatSoldierQueue.Id
                            };
                        }
                    }
                }
                    break;
            }
            return null;
        }

        /// <summary>
        /// Stops the countdown if one is running; called before each layout and when the ring is
        /// disabled.
        /// </summary>
        private void Clean()
        {
            if (_countCor != null)
            {
                Utility.UtilityStopCoroutine(_countCor);
            }
        }
    }
}
