/*
 * Singleton holding per-battle state: hero records and hero objects by id, mission targets,
 * protect and kill unit lists, the current scene id, and a battle timer. Listeners are notified
 * through static actions: BattleDataChange when the hero roster is trimmed, BattlePassAction when
 * IsPass turns true, and BattleTimeEvent once per second while the timer runs. The timer counts up
 * from zero in scenes 0 and 1, and counts down from the scene's time limit elsewhere. TimeStart
 * and TimeEnd keep it to one timer coroutine. Minimap info per scene comes from game data via
 * InitGdsMiniMap, or from a text resource via InitMapData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Camera.DrawMapFromCamera;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Unit.Pve;
using UnityEngine;
using Com.Albetro.Cod.Protocol;
using Google.Protobuf.Collections;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.Player
{
    public class BattleData : NoObjSingleton<BattleData>
    {
        public readonly Dictionary<int, ProtoHero> HeroData = new Dictionary<int, ProtoHero>();
        public readonly Dictionary<int, GameObject> HeroObjData = new Dictionary<int, GameObject>();
        public int SceneId;
        public Dictionary<int, PlayerSkill> SkillData = new Dictionary<int, PlayerSkill>();
        public List<int> ChangeList = new List<int>();
        public Dictionary<int, TargetInfo> MainMissionData = new Dictionary<int, TargetInfo>();
        public bool PveBeginDataReady = false;
        public Dictionary<int, TargetInfo> SubMissionData = new Dictionary<int, TargetInfo>();
        public List<GameObject> ProtectObjData = new List<GameObject>();
        public List<GameObject> KillObjData = new List<GameObject>();
        public Dictionary<int, List<GameObject>> Strikes2MonsterData = new Dictionary<int, List<GameObject>>();
        public string Token;
        public string SceneName;
        public string Reason = "Time Out!!!";
        public int BattleTotalTime = 0;
        public static Action BattleDataChange;
        public static Action<int> BattleTimeEvent;
        public static Action<int> BattlePassAction;
        public bool IsQuit = false;
        /// <summary>
        /// Handle of the running timer coroutine. While it is non-null, TimeStart does not start
        /// another one.
        /// </summary>
        private Coroutine _isTimeEvent;
        /// <summary>
        /// Loop flag read by TimeOneSecond; TimeEnd clears it.
        /// </summary>
        private bool _needTimeEvent;
        private readonly string _mapDataFileName = "MiniMap/SceneMiniMap";
        /// <summary>
        /// Keyed by the scene id parsed from MiniMapInfo.Id. A later entry with the same id
        /// overwrites the earlier one.
        /// </summary>
        private Dictionary<int, MiniMapInfo> _sceneMapInfos = new Dictionary<int, MiniMapInfo>();
        private bool _isPass;

        public bool IsPass
        {
            get
            {
                return _isPass;
            }
            set
            {
                // Setting the same value does nothing, so BattlePassAction fires only on a change
                // from false to true, with the current SceneId.
                if (_isPass == value)
                {
                    return;
                }

                _isPass = value;
                if (_isPass)
                {
                    Utility.SafePostEvent(BattlePassAction, SceneId);
                }
            }
        }

        public MiniMapInfo CurrentMapInfo
        {
            get
            {
                // Scene 0 uses scene 1's minimap. A scene id with no entry makes the indexer throw
                // KeyNotFoundException.
                if (0 == SceneId)
                {
                    return _sceneMapInfos[1];
                }
                return _sceneMapInfos[SceneId];
            }
        }

        /// <summary>
        /// Keeps the heroes with the num smallest ids and removes the rest from HeroObjData. For
        /// example, ids 5, 2, 9 with num 2 sort to 2, 5, 9, and 9 is removed. A num of zero or less
        /// removes them all. HeroData is not changed.
        /// </summary>
        public void ResetPeopleNum(int num)
        {
            List<int> IdList = new List<int>();
            foreach (KeyValuePair<int, GameObject> data in HeroObjData)
            {
                IdList.Add(data.Key);
            }

            // Ascending order, so the lowest ids are the ones kept.
            IdList.Sort(IdSort);

            int count = 0;
            List<int> removeData = new List<int>();
            foreach (int idtemp in IdList)
            {
                count++;
                if (count > num)
                {
                    removeData.Add(idtemp);
                }
            }
            foreach (int removeid in removeData)
            {
                HeroObjData.Remove(removeid);
            }

            Utility.SafePostEvent(BattleDataChange);

        }

        public void InitMissionInfo()
        {
            // Always reads scene 1's row, whatever SceneId is. Each FullStarConditionType id
            // becomes a TargetInfo keyed by that id. Dictionary.Add throws on a duplicate key, so
            // MainMissionData must not already hold these ids.
            var item = GdsManager.Instance.GetGds<GdsPveScene>().GetItemById(1);
            RepeatedField<int> id = item.FullStarConditionType;
            foreach (var item1 in id)
            {
                TargetInfo mainData = new TargetInfo();
                mainData.SetData(item1);
                MainMissionData.Add(item1, mainData);
            }
        }

        private void InitMapData()
        {
            TextAsset mData = Resources.Load<TextAsset>(_mapDataFileName);
            string data = mData.text;
            if (!string.IsNullOrEmpty(data))
            {
                // Records are separated by a semicolon followed by CRLF. Any piece that still
                // contains a line break is skipped.
                string[] datas = data.Split(new string[] { ";\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string item in datas)
                {
                    if (item.Contains("\r") || item.Contains("\n"))
                    {
                        continue;
                    }
                    // Each record has the form
                    // Id:<id>CoordinateX:<x>CoordinateY:<y>PicName:<name>. Each value is the text
                    // between one label and the next, and the label lengths 3, 12, 12 and 8 are
                    // added to skip the labels. For example,
                    // "Id:4CoordinateX:10CoordinateY:20PicName:m4" yields "4", "10", "20" and
                    // "m4".
                    string id = item.Substring(item.IndexOf("Id:") + 3, item.IndexOf("CoordinateX:") - (item.IndexOf("Id:") + 3));
                    string coordinatex = item.Substring(item.IndexOf("CoordinateX:") + 12, item.IndexOf("CoordinateY:") - (item.IndexOf("CoordinateX:") + 12));
                    string coordinatey = item.Substring(item.IndexOf("CoordinateY:") + 12, item.IndexOf("PicName:") - (item.IndexOf("CoordinateY:") + 12));
                    string picName = item.Substring(item.IndexOf("PicName:") + 8);

                    MiniMapInfo info = new MiniMapInfo();
                    info.Id = id;
                    info.CoordinateX = coordinatex;
                    info.CoordinateY = coordinatey;
                    info.PicName = picName;
                    // int.Parse throws if the Id text is not an integer.
                    if (_sceneMapInfos.ContainsKey(int.Parse(info.Id)))
                    {
                        _sceneMapInfos[int.Parse(info.Id)] = info;
                    }
                    else
                    {
                        _sceneMapInfos.Add(int.Parse(info.Id), info);
                    }
                }
            }
        }

        /// <summary>
        /// Game-data rows replace any entry with the same scene id, so calling this after
        /// InitMapData lets the table's values win.
        /// </summary>
        public void InitGdsMiniMap()
        {
            Dictionary<int, PveScene> data = GdsManager.Instance.GetGds<GdsPveScene>().GetAllItem();
            foreach (var item in data)
            {
                MiniMapInfo info = new MiniMapInfo();
                info.Id = item.Value.Id.ToString();
                info.PicName = item.Value.MiniMapImage;
                // The minimap width and height are stored in the coordinate fields.
                info.CoordinateX = item.Value.MiniMapWidth;
                info.CoordinateY = item.Value.MiniMapHeight;

                if (_sceneMapInfos.ContainsKey(int.Parse(info.Id)))
                {
                    _sceneMapInfos[int.Parse(info.Id)] = info;
                }
                else
                {
                    _sceneMapInfos.Add(int.Parse(info.Id), info);
                }
            }
        }

        private int IdSort(int a, int b)
        {
            if (a > b)
                return 1;
            else if (a < b)
                return -1;
            else
                return 0;//相等为0
        }

        /// <summary>
        /// Ticks while _needTimeEvent is set. Scenes 0 and 1 count up; other scenes count down. The
        /// value is posted on every tick, including once before the first wait.
        /// </summary>
        private IEnumerator TimeOneSecond()
        {
            while (_needTimeEvent)
            {
                if (SceneId == 0 || SceneId == 1)
                {
                    BattleTotalTime++;
                }
                else
                {
                    // Stops at zero, so after time runs out the posted value stays 0 each second.
                    if (BattleTotalTime > 0)
                    {
                        BattleTotalTime--;
                    }
                }
                Utility.SafePostEvent(BattleTimeEvent, BattleTotalTime);
                yield return new WaitForSeconds(1.0f);
            }
            yield return null;
        }

        public void GetDemoCharacterData(GameObject obj, int id)
        {
            // A duplicate id replaces the stored object and logs a warning.
            if (HeroObjData.ContainsKey(id))
            {
                HeroObjData[id] = obj;
                Debug.LogWarning("英雄数据已存在，请检查ID");
            }
            else
            {
                HeroObjData.Add(id, obj);
            }
        }

        public void TimeStart()
        {
            // Does nothing while a timer is running, so the total is reset only on a real start.
            if (null == _isTimeEvent)
            {

                if (SceneId == 0 || SceneId == 1)
                {
                    BattleTotalTime = 0;
                }
                else
                {
                    // TimeLimit is stored as text in the table and parsed here; int.Parse throws
                    // if it is not an integer.
                    BattleTotalTime = int.Parse(GdsManager.Instance.GetGds<GdsPveScene>().GetItemById(SceneId == 0 ? 1 : SceneId).TimeLimit);
                }
                _needTimeEvent = true;
                _isTimeEvent = Utility.UtilityStartCoroutine(TimeOneSecond());
            }

        }

        public void TimeEnd()
        {
            if (null != _isTimeEvent)
            {
                _needTimeEvent = false;
                // The handle is cleared after stopping, so TimeStart can start a new timer.
                Utility.UtilityStopCoroutine(_isTimeEvent);
                _isTimeEvent = null;
            }
        }

        public void AddProtectUnit(GameObject unit)
        {
            // An object already in the list is written back to its own slot, so each object
            // appears at most once.
            if(ProtectObjData.Contains(unit))
            {
                ProtectObjData[ProtectObjData.IndexOf(unit)] = unit;
            }
            else
            {
                ProtectObjData.Add(unit);
            }
        }

        public void AddKillUnit(GameObject unit)
        {
            // Same rule as AddProtectUnit: each object is kept at most once.
            if (KillObjData.Contains(unit))
            {
                KillObjData[KillObjData.IndexOf(unit)] = unit;
            }
            else
            {
                KillObjData.Add(unit);
            }
        }
    }
}
