/*
 * Runs a forced tutorial made of groups of Guide rows read from GdsGuide, with each group taken in
 * id order and each row taken in list order. StartGuide seeds the group id from the player's saved
 * GuideId, and DoNextGroup loads the next group. Update then polls every frame: a group's first
 * step waits until its Func conditions pass and its skip condition fails, then runs StartFunc and
 * opens ForceGuideView. Completion comes from click names recorded by SetClick, Set3dmodelClick
 * and the scene event handlers. DoNextGuide clears those records, runs the old step's OverFunc,
 * moves to the next step or group, and notifies the server with GuideVersion.
 */
using Com.Albetro.Cod.Protocol;
using UFramework;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Network.Socket;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.Building;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.NetManager;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Model.World;
using Assets.CustomAssets.Scripts.ModelView.Building;
using Assets.CustomAssets.Scripts.ModelView.Ui.InnerCity;
using Assets.CustomAssets.Scripts.View.CameraView;
using Assets.CustomAssets.Scripts.View.UiManager;
using Assets.CustomAssets.Scripts.View.World;
using BattleLogic.Model;
using CustomAssets.Scripts.Model.Mail;
using CustomAssets.Scripts.Foundation.VersionBranch;

namespace Assets.CustomAssets.Scripts.View.Ui.guide
{
    public class ForceGuideManager : Singleton<ForceGuideManager>
    {
        /// <summary>
        /// Raised through SafePostEvent whenever a step is completed or skipped, and when the guide
        /// ends.
        /// </summary>
        public static Action CloseGuide;

        public ForceGuideManager()
        {
            
        }

        /// <summary>
        /// Sent as Version in every NotifyGuideInfo notify this class makes.
        /// </summary>
        public const string GuideVersion = "0.1";
        /// <summary>
        /// True once a group with at least one step is loaded. While it is true, Update polls the
        /// current step.
        /// </summary>
        private bool _isStart;
        private int _currentGroupId;
        private int _currentIndex;
        /// <summary>
        /// False while the first step of a group waits for its Func conditions. It is set true once
        /// that step is shown and stays true for the rest of the group, so later steps in the group
        /// open immediately from DoNextGuide.
        /// </summary>
        private bool _isGuide;

        #region guide save

        /// <summary>
        /// The three dictionaries below map names to UI rects, scene transforms and world positions
        /// for other code to read. ClearSaveData does not touch them, so entries persist across
        /// steps and are overwritten by name.
        /// </summary>
        private readonly Dictionary<string, RectTransform> _btndic = new Dictionary<string, RectTransform>();
        private readonly Dictionary<string, Transform> _modeldic = new Dictionary<string, Transform>();
        private readonly Dictionary<string, Vector3> _modelVector3Sdic = new Dictionary<string, Vector3>();
        /// <summary>
        /// Names clicked since the last step change. CheckComplete compares them with the current
        /// step's ClickBtnName, and ClearSaveData empties them on every DoNextGuide.
        /// </summary>
        private readonly HashSet<string> _clickbtnname = new HashSet<string>();
        private readonly HashSet<string> _click3Dmodelname = new HashSet<string>();

        /// <summary>
        /// Recording the same name twice has no extra effect, because these sets only answer
        /// whether a name was seen.
        /// </summary>
        public void SetClick(string btnname)
        {
            if (!_clickbtnname.Contains(btnname))
            {
                _clickbtnname.Add(btnname);
            }
        }

        public void Set3dmodelClick(string btnname)
        {
            if (!_click3Dmodelname.Contains(btnname))
            {
                _click3Dmodelname.Add(btnname);
            }
        }

        /// <summary>
        /// Upserts, so the latest registration for a name replaces any earlier one.
        /// </summary>
        public void SetBtnRect(string btnname, RectTransform rec)
        {
            if (_btndic.ContainsKey(btnname))
            {
                _btndic[btnname] = rec;
            }
            else
            {
                _btndic.Add(btnname, rec);
            }
        }

        public void SetModelTrans(string modelname, Transform trans)
        {
            if (_modeldic.ContainsKey(modelname))
            {
                _modeldic[modelname] = trans;
            }
            else
            {
                _modeldic.Add(modelname, trans);
            }
        }

        public void SetModelV3(string modelname, Vector3 v3)
        {
            if (_modelVector3Sdic.ContainsKey(modelname))
            {
                _modelVector3Sdic[modelname] = v3;
            }
            else
            {
                _modelVector3Sdic.Add(modelname, v3);
            }
        }

        public bool CheckBtnClick(string btnname)
        {
            return _clickbtnname.Contains(btnname);
        }

        public bool Check3DModelClick(string modelname)
        {
            return _click3Dmodelname.Contains(modelname);
        }

        public bool HaveBtnRect(string btnname)
        {
            return _btndic.ContainsKey(btnname);
        }

        /// <summary>
        /// Returns null for an unknown name instead of throwing.
        /// </summary>
        public RectTransform GetBtnRectTransform(string btnname)
        {
            return HaveBtnRect(btnname) ? _btndic[btnname] : null;
        }

        public Transform GetModelTransform(string modelname)
        {
            return _modeldic.ContainsKey(modelname) ? _modeldic[modelname] : null;
        }

        /// <summary>
        /// An unknown name yields Vector3.zero, which cannot be told apart from a position actually
        /// stored at the origin.
        /// </summary>
        public Vector3 GetModelV3(string modelname)
        {
            return _modelVector3Sdic.ContainsKey(modelname) ? _modelVector3Sdic[modelname] : Vector3.zero;
        }
        #endregion
        private void OnEnable()
        {
            // Both subscribing and unsubscribing are skipped under IsFuture. This keeps OnEnable
            // and OnDisable symmetric, so a handler is never removed without having been added.
            if (VersionBranch.IsFuture)
            {
                return;
            }
            BuildingBaseModelView.SelectedChangeEvent += OnBuildClick;
            LockAreaModelView.OnSelectAction += OnLockAreaClick;
            EventHelper.OnWorldPointClick += OnWorldModelClick;
            EventHelper.OnWorldSearchData += OnWorldSearchData;

        }

        private void OnDisable()
        {
            if (VersionBranch.IsFuture)
            {
                return;
            }
            BuildingBaseModelView.SelectedChangeEvent -= OnBuildClick;
            LockAreaModelView.OnSelectAction -= OnLockAreaClick;
            EventHelper.OnWorldPointClick -= OnWorldModelClick;
            EventHelper.OnWorldSearchData -= OnWorldSearchData;
        }

        /// <summary>
        /// Stores the searched tile's world position under "SearchTarget". FindMark's posts of
        /// OnWorldSearchData land here.
        /// </summary>
        private void OnWorldSearchData(TilePointData obj)
        {
            SetModelV3("SearchTarget", WorldMapHelper.GetPositionByCoord(obj.Coord));
        }

        private void OnWorldModelClick(TilePointData obj)
        {
            // Every world point click counts as clicking "SearchTarget", whichever tile was hit.
            Set3dmodelClick("SearchTarget");
        }

        private void OnLockAreaClick(LockAreaModelView obj)
        {
            // Key format is "LockArea_" plus the area id. A step with ClickType 2 completes when
            // its ClickBtnName equals this key.
            Set3dmodelClick("LockArea_" + obj.AreaId);
        }

        private void OnBuildClick(BuildingBaseModelView obj)
        {
            // Only a change to selected counts as a click; a deselection also raises the event but
            // is ignored here. The key is "3DModel_" plus the building type id.
            if (obj != null)
            {
                if (obj.Select)
                {
                    Set3dmodelClick("3DModel_" + obj.BuildingTypeId);
                }
            }
        }
        
        
        #region outter

        #region inner logic

        /// <summary>
        /// 开始引导
        /// </summary>
        public void StartGuide()
        {
            // The saved id is the last finished group, because DoNextGroup increments it before
            // loading. For example, a saved GuideId of 3 loads group 4.
            _currentGroupId = PlayerModel.PlayerData.GuideId;
            DoNextGroup();
        }

        /// <summary>
        /// 真结束引导
        /// </summary>
        public void EndGuide()
        {
            // Clears both flags so Update stops polling, then raises CloseGuide.
            _isStart = false;
            _isGuide = false;
            Utility.SafePostEvent(CloseGuide);
        }

        /// <summary>
        /// 强制结束引导 99为结束
        /// </summary>
        public void OverGuide(int id = 99)
        {
            // The notify goes out before local cleanup. Setting EndTime to StartTime makes the
            // simulated march from CreatEnemy already finished, if it is still in the player's
            // march data.
            var cdoRequest = new NotifyGuideInfo ();
            cdoRequest.GuideId = id;
            cdoRequest.Version = GuideVersion;
            NoObjSingleton<PomeloClient>.Instance.Notify(CmdWrapper.Types.CmdType.NotifyGuideInfo, cdoRequest);
            //杀掉模拟战报
            if (PlayerModel.PlayerData.MarchInfoData.ContainsKey(_simuid))
            {
                var info = PlayerModel.PlayerData.MarchInfoData[_simuid];
                info.EndTime = info.StartTime;
            }

            EndGuide();
        }

        /// <summary>
        /// 获取引导进行状态
        /// </summary>
        /// <returns></returns>
        public bool GetGuideStart()
        {
            return _isStart;
        }
        /// <summary>
        /// 获取局部引导状态
        /// </summary>
        /// <returns></returns>
        public bool GetGuiding()
        {
            return _isGuide;
        }
        #endregion

        /// <summary>
        /// 开始下一步引导
        /// </summary>
        public void DoNextGuide()
        {
            // Click records are cleared first so a click made for the finished step cannot
            // complete the next one.
            ClearSaveData();
            //上一个引导的结束方法
            DoFunc(_currentGuide.OverFunc, _currentGuide.OverFuncParam);
            // When the group is exhausted, the finished group id is reported to the server, and
            // that id becomes the player's saved GuideId the next time. Otherwise the next step
            // runs its StartFunc and opens at once, without a CheckAble gate.
            ++_currentIndex;

            //完成了这组引导
            if (_currentIndex >= _currentGuideGroup.Count)
            {
                var cdoRequest = new NotifyGuideInfo ();
                cdoRequest.GuideId = _currentGroupId;
                cdoRequest.Version = GuideVersion;
                NoObjSingleton<PomeloClient>.Instance.Notify(CmdWrapper.Types.CmdType.NotifyGuideInfo, cdoRequest);
                DoNextGroup();
                
            }
            else
            {
                _currentGuide = _currentGuideGroup[_currentIndex];
                DoFunc(_currentGuide.StartFunc, _currentGuide.StartFuncParam);

                CODWindowManager.Instance.Open(UiViewEnum.ForceGuideView, _currentGuide, WindowLayer.Guide, WindowAni.DefaultOpen);
            }
        }

        
        private List<Guide> _currentGuideGroup;
        private Guide _currentGuide;

        private void DoNextGroup()
        {
            // Resetting _isGuide makes the new group's first step wait for its Func conditions in
            // CheckEveryFrame.
            _isGuide = false;
            ++_currentGroupId;
            _currentGuideGroup = GdsManager.Instance.GetGds<GdsGuide>().GetGroupListByGroupId(_currentGroupId);
            // A null or empty group is treated as the end of the tutorial. It ends the guide and
            // disables this component, so Update no longer runs.
            if (_currentGuideGroup != null && _currentGuideGroup.Count > 0)
            {
                _currentIndex = 0;
                _currentGuide = _currentGuideGroup[0];
                _isStart = true;
            }
            else
            {
                EndGuide();
                enabled = false;
                Debug.Log("新手引导结束:"+_currentGroupId);
            }
        }

        //清空保存设置
        private void ClearSaveData()
        {
            // Only the click sets are cleared; rects, transforms and positions stay registered.
            _clickbtnname.Clear();
            _click3Dmodelname.Clear();

        }
        

        #endregion

        #region update check

        private void Update()
        {
            //启动状态
            if (_isStart)
            {
                // Polling stops when EndGuide clears _isStart.
                CheckEveryFrame();
            }
        }

        private void CheckEveryFrame()
        {

            //如果不在引导中需要检测是否跳过或者是否开始
            if (!_isGuide)
            {

                // Before a step is shown, its Func conditions decide whether to show it. When they
                // fail, control falls through, so the skip and completion checks below still run
                // for the pending step.
                if (CheckAble(_currentGuide.Func, _currentGuide.FuncParam))
                {
                    //检测是否满足条件跳过。跳过的话进入下一组引导
                    // CheckSkip itself moves on to the next group or step when it skips.
                    if (!CheckSkip())//不跳过则进入正常流程
                    {
                        DoFunc(_currentGuide.StartFunc, _currentGuide.StartFuncParam);
                        CODWindowManager.Instance.Open(UiViewEnum.ForceGuideView, _currentGuide, WindowLayer.Guide, WindowAni.DefaultOpen);
                        // After this, later frames only check skip and completion until the step
                        // changes.
                        _isGuide = true;
                    }

                    return;
                }
            }

            // Completion is checked only when the step was not skipped this frame, so one frame
            // never advances twice.
            if (!CheckSkip())
            {
                //检测完成
                CheckComplete();
            }

        }

        /// <summary>
        /// Returns true only after it has already advanced. A skip at index 0 jumps the whole group
        /// through DoNextGroup without running any OverFunc. A skip later in the group goes through
        /// DoNextGuide, which runs the current step's OverFunc.
        /// </summary>
        private bool CheckSkip()
        {
            //条件为空 不跳过
            if (string.IsNullOrEmpty(_currentGuide.SkipFunc))
            {
                return false;
            }

            //检测条件是否满足
            if (CheckAble(_currentGuide.SkipFunc, _currentGuide.SkipFuncParam))
            {
                Utility.SafePostEvent(CloseGuide);
                if (_currentIndex == 0)
                {
                    DoNextGroup();
                }
                else
                {
                    DoNextGuide();
                }
                return true;
            }

            return false;
            
        }
        private void CheckComplete()
        {
            // ClickType 1 and 6 read the UI button set, and 2 reads the 3D model set. Any other
            // value never completes here and needs another call to DoNextGuide, such as the one in
            // the DelayTime coroutine.
            switch (_currentGuide.ClickType)
            {
                case 1:
                case 6:
                    //按钮点击
                    if (CheckBtnClick(_currentGuide.ClickBtnName))
                    {
                        Utility.SafePostEvent(CloseGuide);
                        DoNextGuide();
                        return;
                    }
                    break;
                case 2:
                    //3dmodel点击
                    if (Check3DModelClick(_currentGuide.ClickBtnName))
                    {
                        Utility.SafePostEvent(CloseGuide);
                        DoNextGuide();
                        return;
                    }
                    break;
            }
        }

        #endregion

        #region check able

        private bool CheckAble(string func, string param)
        {
            // An empty condition list means the step is always allowed.
            if (string.IsNullOrEmpty(func))
            {
                return true;
            }

            // Conditions and parameters are parallel semicolon lists matched by index, and all
            // must pass. For example, func "InCity;MailNum" with param "1;Great_0" passes only in
            // the city scene with at least one unread mail. Unknown condition names are ignored
            // and count as passing.
            string[] funcList = func.Split(';');
            string[] paramList = param.Split(';');
            int a;
            int b;
            for (int i = 0; i < funcList.Length; i++)
            {
                switch (funcList[i])
                {
                    case "InCity":
                        a = SceneLoadManager.CurrentCodSceneEnums == CodSceneEnums.CityScene ? 1 : 0;
                        // When parsing fails, TryParse leaves b at 0. A bad parameter therefore
                        // means "must not be in the city".
                        int.TryParse(paramList[i], out b);
                        if (a != b)
                        {
                            return false;
                        }
                        break;
                    case "InWorld":
                        a = SceneLoadManager.CurrentCodSceneEnums == CodSceneEnums.WorldMap ? 1 : 0;
                        int.TryParse(paramList[i], out b);
                        if (a != b)
                        {
                            return false;
                        }
                        break;
                    case "HaveHero":

                        // Parameter is "heroTypeId_flag". Flag 1 requires owning a hero of that
                        // type and flag 0 requires not owning one. The type id uses int.Parse, so
                        // a non-numeric id throws.
                        var p = paramList[i].Split('_');
                        var tempid = int.Parse(p[0]);

                        int.TryParse(p[1], out b);

                        var heroIsHave = false;
                        foreach (var herolist in PlayerModel.PlayerData.HeroData)
                        {
                            if (herolist.TypeId == tempid)
                            {
                                heroIsHave = true;
                                break;
                            }
                        }
                        a = heroIsHave ? 1 : 0;
                        if (a != b)
                        {
                            return false;
                        }

                        break;
                    case "UnlockNum":
                        // Parameter is "Comparison_number", compared against the count of unlocked
                        // areas. For example, "GreatAndEqual_2" passes with 2 or more areas.
                        string[] unlockparams = paramList[i].Split('_');
                        int.TryParse(unlockparams[1], out b);

                        if (CheckNumAble(unlockparams[0], PlayerModel.PlayerData.UnlockAreaHashSet.Count, b) == 0)
                        {
                            return false;
                        }
                        break;
                    case "BuildingLevel":
                        // Parameter is "typeId_Comparison_level". The highest level among
                        // buildings of that type is compared.
                        string[] levelparams = paramList[i].Split('_');
                        var typeId = int.Parse(levelparams[0]);
                        int.TryParse(levelparams[2], out b);

                        a = PlayerModel.PlayerData.GetBuildingMaxLevelFromTypeId(typeId);
                        if (CheckNumAble(levelparams[1], a, b) == 0)
                        {
                            return false;
                        }
                        break;
                    case "BuildingNum":
                        // Same "typeId_Comparison_number" layout as BuildingLevel, but it compares
                        // the count of buildings of that type.
                        string[] buildingnumparams = paramList[i].Split('_');
                        var tempTypeid = int.Parse(buildingnumparams[0]);
                        int.TryParse(buildingnumparams[2], out b);

                        a = PlayerModel.PlayerData.GetBuildingCountByTypeId(tempTypeid);
                        if (CheckNumAble(buildingnumparams[1], a, b) == 0)
                        {
                            return false;
                        }
                        break;
                    case "MailNum":
                        // Parameter is "Comparison_number", checked against the unread mail count.
                        string[] mailParams = paramList[i].Split('_');
                        int.TryParse(mailParams[1], out b);
                        if (CheckNumAble(mailParams[0], NoObjSingleton<MailManager>.Instance.GetUnReadNum(), b) == 0)
                        {
                            return false;
                        }
                        break;
                    case "TrainingNum":
                        // Parameter is "Comparison_number", checked against the number of entries
                        // in ArmyQueueDic.
                        string[] trainParams = paramList[i].Split('_');
                        int.TryParse(trainParams[1], out b);
                        if (CheckNumAble(trainParams[0], PlayerModel.PlayerData.ArmyQueueDic.Count, b) == 0)
                        {
                            return false;
                        }
                        break;
                }
            }
            return true;
        }


        /// <summary>
        /// Returns 1 when ownnum compared with gdsnum satisfies the named comparison, and 0
        /// otherwise. For example, ("Less", 2, 3) returns 1 and ("Great", 3, 3) returns 0.
        /// Enum.Parse throws on a name that is not a GuideNumType member, so the default branch
        /// only logs for a value that parses but has no case.
        /// </summary>
        private int CheckNumAble(string typestring, int ownnum, int gdsnum)
        {
            var type = (GuideNumType)Enum.Parse(typeof(GuideNumType), typestring);
            switch (type)
            {
                case GuideNumType.Great:
                    if (ownnum > gdsnum) return 1;
                    break;
                case GuideNumType.Equal:
                    if (ownnum == gdsnum) return 1;
                    break;
                case GuideNumType.Less:
                    if (ownnum < gdsnum) return 1;
                    break;
                case GuideNumType.GreatAndEqual:
                    if (ownnum >= gdsnum) return 1;
                    break;
                case GuideNumType.LessAndEqual:
                    if (ownnum <= gdsnum) return 1;
                    break;
                case GuideNumType.NotEqual:
                    if (ownnum != gdsnum) return 1;
                    break;
                default:
                    Debug.LogError("数字判断错误。没有类型：" + type);
                    break;
            }

            return 0;
        }
        #endregion

        #region do func

        private void DoFunc(string func, string param)
        {
            // Actions run in list order, with parameters matched by index just as in CheckAble.
            // Unknown names do nothing.
            string[] funcList = func.Split(';');
            string[] paramList = param.Split(';');
            for (int i = 0; i < funcList.Length; i++)
            {
                switch (funcList[i])
                {
                    case "GoToWorld":
                        Singleton<SceneLoadManager>.Instance.LoadScene(SceneStateEnum.WorldMapEnter);
                        break;
                    case "CreatEnemy":
                        // The target is offset from the player by X+6 and Z-4, then shifted back
                        // if it leaves range. For example, (1996, 2) becomes (2002, -2), and after
                        // both corrections it is (1990, 6).
                        var targetpoint = PlayerModel.PlayerData.Coord;
                        targetpoint.X = targetpoint.X + 6;
                        targetpoint.Z = targetpoint.Z - 4;
                        if (targetpoint.X >= 2000)
                        {
                            targetpoint.X = targetpoint.X - 12;
                        }

                        if (targetpoint.Z < 0)
                        {
                            targetpoint.Z = targetpoint.Z + 8;
                        }

                        var temp = new TileCoordinate();
                        temp.X = targetpoint.X;
                        temp.Z = targetpoint.Z;
                        // The returned march id is kept so OverGuide and ClearEnemyAndInBattle can
                        // later force that march to finish.
                        _simuid = RequestNetManager.SimulateAttackSelfMarch(temp, 630720000L, 473040000L);
                        break;
                    case "ClearEnemyAndInBattle":
                        // Builds a scripted battle and switches to its playback. The player is
                        // placed on the passive side, filled from enemy set 9997, and the opponent
                        // on the active side from enemy set 9998.
                        CODWindowManager.Instance.CloseAll();
                        //杀掉引导模拟战报
                        if (PlayerModel.PlayerData.MarchInfoData.ContainsKey(_simuid))
                        {
                            var info = PlayerModel.PlayerData.MarchInfoData[_simuid];
                            info.EndTime = info.StartTime;
                        }

                        ReqBattleInfo reqBattleInfo = new ReqBattleInfo ();
                        reqBattleInfo.PassiveConfig.Add(new PvpPlayerConfig());
                        reqBattleInfo.PassiveConfig [0].Uid = PlayerModel.PlayerData.Id;
                        reqBattleInfo.PassiveConfig [0].PlayerName = PlayerModel.PlayerData.Name;
                        reqBattleInfo.PassiveConfig [0].Level = PlayerModel.PlayerData.CurrentLevel;
                        reqBattleInfo.PassiveConfig [0].EntityType = BattleEntityType.Player;
                        EnemySet enemyPlayer = GdsManager.Instance.GetGds<GdsEnemySet>().GetItemById(9997);
                        // HeroId, ArmyTypeId, PositionX, PositionY and ArmyQuantity are read by
                        // the same index, so each record's lists must be the same length. A row
                        // with missing hero or arms data is logged and left out, but later rows
                        // keep their own index j as ArmyId.
                        for (int j = 0; j < enemyPlayer.HeroId.Count; j++)
                        {
                            var heroid = enemyPlayer.HeroId[j];
                            var armytypeid = enemyPlayer.ArmyTypeId[j];
                            HeroList herolist = GdsManager.Instance.GetGds<GdsHeroList>().GetItemById(heroid);
                            ArmsData armydata = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(armytypeid);
                            if (herolist == null || armydata == null)
                            {
                                Debug.LogError("新手阵型错误:herolist: " + herolist + " armydata:" + armytypeid);
                            }
                            else
                            {
                                PvpArmyConfig pvpArmyConfig = new PvpArmyConfig ();
                                pvpArmyConfig.ArmyId = j;
                                pvpArmyConfig.ArmyConfigId = armytypeid;
                                pvpArmyConfig.Name = LangUtil.GetString(herolist.Name);
                                pvpArmyConfig.Position = BattleLogic.Model.Formation.VectorToPosition(
                                    enemyPlayer.PositionX[j],
                                    enemyPlayer.PositionY[j]
                                );
                                pvpArmyConfig.HeroConfigId = heroid;
                                pvpArmyConfig.Size = enemyPlayer.ArmyQuantity[j];

                                // 部队类型
                                pvpArmyConfig.Arm = armydata.Type;
                                pvpArmyConfig.AT = armydata.DamageType;
                                pvpArmyConfig.Atk = armydata.Attack;
                                pvpArmyConfig.HpPerUnit = armydata.HP;
                                pvpArmyConfig.Speed = armydata.MoveSpeed;
                                pvpArmyConfig.Cd = armydata.AttackSpeed;
                                pvpArmyConfig.Range = armydata.AttackDistance;
                                pvpArmyConfig.FormationId = armydata.Formation;
                                pvpArmyConfig.PSpeed = armydata.TrajectorySpeed;
                                pvpArmyConfig.TargetSelect = herolist.HeroAIId;
                                pvpArmyConfig.DamageType = armydata.DamageType;
                                pvpArmyConfig.ArmorType = armydata.ArmorType;
                                reqBattleInfo.PassiveConfig[0].PvpArmyConfig.Add(pvpArmyConfig);
                            }
                        }
                        EnemySet enemyEnemy = GdsManager.Instance.GetGds<GdsEnemySet>().GetItemById(9998);
                        reqBattleInfo.ActiveConfig.Add(new PvpPlayerConfig());
                        reqBattleInfo.ActiveConfig [0].Uid = 0;
                        reqBattleInfo.ActiveConfig [0].PlayerName = LangUtil.GetString(enemyEnemy.Name);
                        reqBattleInfo.ActiveConfig [0].Level = 1;
                        reqBattleInfo.ActiveConfig [0].EntityType = BattleEntityType.Player;
                        for (int j = 0; j < enemyEnemy.HeroId.Count; j++)
                        {
                            var heroid = enemyEnemy.HeroId[j];
                            var armytypeid = enemyEnemy.ArmyTypeId[j];
                            HeroList herolist = GdsManager.Instance.GetGds<GdsHeroList>().GetItemById(heroid);
                            ArmsData armyData = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(armytypeid);
                            if (herolist == null || armyData == null)
                            {
                                Debug.LogError("新手阵型错误:herolist: " + heroid + " armydata:" + armytypeid);
                            }
                            else
                            {
                                PvpArmyConfig pvpArmyConfig = new PvpArmyConfig ();
                                // Opponent army ids start at 10000, so they stay apart from the
                                // player's ids 0, 1, 2 and so on.
                                pvpArmyConfig.ArmyId = 10000 + j;
                                pvpArmyConfig.ArmyConfigId = armytypeid;
                                pvpArmyConfig.Name = LangUtil.GetString(herolist.Name);
                                pvpArmyConfig.Position = BattleLogic.Model.Formation.VectorToPosition(
                                    enemyEnemy.PositionX[j],
                                    enemyEnemy.PositionY[j]
                                );
                                pvpArmyConfig.HeroConfigId = heroid;
                                pvpArmyConfig.Size = enemyEnemy.ArmyQuantity[j];

                                // 部队类型
                                pvpArmyConfig.Arm = armyData.Type;
                                pvpArmyConfig.AT = armyData.DamageType;
                                pvpArmyConfig.Atk = armyData.Attack;
                                pvpArmyConfig.HpPerUnit = armyData.HP;
                                pvpArmyConfig.Speed = armyData.MoveSpeed;
                                pvpArmyConfig.Cd = armyData.AttackSpeed;
                                pvpArmyConfig.Range = armyData.AttackDistance;
                                pvpArmyConfig.FormationId = armyData.Formation;
                                pvpArmyConfig.PSpeed = armyData.TrajectorySpeed;
                                pvpArmyConfig.TargetSelect = herolist.HeroAIId;
                                pvpArmyConfig.DamageType = armyData.DamageType;
                                pvpArmyConfig.ArmorType = armyData.ArmorType;
                                reqBattleInfo.ActiveConfig[0].PvpArmyConfig.Add(pvpArmyConfig);
                            }
                        }
                        
                        // The accompanying mail comes from a bundled binary resource. It is stored
                        // next to the battle request in WorldMapData before the playback scene
                        // loads, so that scene can find both.
                        TextAsset mailbytes = Resources.Load<TextAsset>("guidesimulationmaildata");
                        var mail = ProtoMailInfo.Parser.ParseFrom(mailbytes.bytes);
                        mail.ParseContent();
                        NoObjSingleton<WorldMapData>.Instance.CurrentMailData = mail;
                        NoObjSingleton<WorldMapData>.Instance.CurrentPvpData = reqBattleInfo;

                        Singleton<SceneLoadManager>.Instance.LoadScene(SceneStateEnum.PvpPlaybackEnter);
                        break;
                    case "GoToCity":
                        // Already in the city, this returns from DoFunc altogether, so any actions
                        // listed after GoToCity are not run.
                        if (SceneLoadManager.CurrentCodSceneEnums == CodSceneEnums.CityScene)
                        {
                            return;
                        }
                        NoObjSingleton<CityModel>.Instance.SetCityOwner(PlayerModel.PlayerData.Id);
                        Singleton<SceneLoadManager>.Instance.LoadScene(SceneStateEnum.CitySceneEnter);
                        break;
                    case "SearchAndMark":
                        // The coroutine handle goes into the shared _findCor field, which
                        // DelayTime also writes.
                        _findCor = Utility.UtilityStartCoroutine(FindMark());
                        break;
                    case "DelayTime":
                        // Invariant culture makes "1.5" read as one and a half seconds whatever
                        // the device locale is.
                        var time = float.Parse(paramList[i], System.Globalization.CultureInfo.InvariantCulture);
                        _findCor = Utility.UtilityStartCoroutine(DelayTime(time));
                        break;
                    case "CameraNearest":
                        CameraHeightChangeController.SetCameraNearest();
                        break;
                    case "PlayerAnimation":
                        break;
                }
            }
        }

        #endregion

        #region do func

        private Coroutine _findCor;

        private long _simuid;

        /// <summary>
        /// Polls every 0.1 seconds for a level 1 monster point. Non-negative coordinates mean a
        /// point was found. It then moves the map to that tile and posts the tile data, which
        /// OnWorldSearchData stores as the "SearchTarget" position. Finally it stops the coroutine
        /// held in _findCor.
        /// </summary>
        private IEnumerator FindMark()
        {
            while (true)
            {
                var point = NoObjSingleton<ViewportData>.Instance.GetPointByWorldTypeByLevel(WorldPointType.PointtypeMonster, 1);
                if (point.X >= 0 && point.Z >= 0)
                {
                    FunUtil.SafePostEvent<TilePoint>(WorldMapView.GotoTile, point);
                    var p = NoObjSingleton<ViewportData>.Instance.GetPoint(point);
                    FunUtil.SafePostEvent<TilePointData>(EventHelper.OnWorldSearchData, p);
                    if (_findCor != null)
                    {
                        Utility.UtilityStopCoroutine(_findCor);
                    }
                }

                yield return new WaitForSeconds(0.1f);
            }
            
        }

        private IEnumerator DelayTime(float time)
        {
            // A DelayTime step completes by waiting instead of by a click. It closes the view and
            // advances exactly as a clicked step would.
            yield return new WaitForSeconds(time);

            Utility.SafePostEvent(CloseGuide);
            DoNextGuide();
        }
        #endregion
    }

    /// <summary>
    /// Pairs a name with an animation component. Serializable lets Unity show and save lists of
    /// these in the inspector.
    /// </summary>
    [Serializable]
    public class GuideAni
    {
        public string NameString;
        public GuideAniBase Ani;
    }

    /// <summary>
    /// Pairs a name with a sprite. Serializable lets Unity edit such lists in the inspector.
    /// </summary>
    [Serializable]
    public class GuideCharacter
    {
        public string NameString;
        public Sprite Spr;
    }

}
