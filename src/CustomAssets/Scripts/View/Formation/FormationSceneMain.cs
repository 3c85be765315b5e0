/*
 * Builds a staggered hex grid of LineNum by RowNum slots and lets the player place heroes on it by
 * dragging, either from the hero list (FormationRect drag events) or by picking up an occupied
 * slot with the mouse in Update. _rectDic maps slot id to slot, whose Herodata marks the hero on
 * it. _objDic maps a placed hero's KeyId to its spawned drag object; AddHeroInRect,
 * ChangeFormation, ResetHero and OnHeroCellDragEnd keep the two dictionaries in step. During a
 * drag, Update raycasts each frame, marks the hovered slot able or not and records it as the
 * target; drag end then places, swaps, replaces or discards the hero. RectIdChange reports each
 * change as (hero leaving, hero entering).
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;
using Assets.CustomAssets.Scripts.Foundation;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Model.Tip;
using Assets.CustomAssets.Scripts.View.Formation;
using Assets.CustomAssets.Scripts.View.UiManager;
using Com.Albetro.Cod.Protocol;
using CustomAssets.Scripts.View.Ui;
using UFramework;
using UnityEngine;

#endregion

namespace CustomAssets.Scripts.View.Formation
{
    public class FormationSceneMain : Singleton<FormationSceneMain>
    {
        /// <summary>
        /// Called with (KeyId leaving, KeyId entering), 0 meaning none: (0, id) on placement, (id,
        /// 0) on removal, (old, new) on replacement, and (0, 0) on a swap that leaves the set of
        /// placed heroes unchanged.
        /// </summary>
        public static Action<long, long> RectIdChange;
        /// <summary>
        /// In Start, LineNum drives the z axis (index i) and RowNum drives the x axis (index j).
        /// </summary>
        [SerializeField] protected int LineNum = 5; // 行数
        [SerializeField] protected int RowNum = 5; // 列数

        [SerializeField] protected FormationDragRect Item;
        [SerializeField] protected FormationHexagonRect Rect;

        [SerializeField] protected Transform StartPoint;

        /// <summary>
        /// Marks "no valid target" in _currentRectId, and in _currenDragtRectId a drag that began
        /// from the hero list rather than from a slot.
        /// </summary>
        private const int EmptyPosition = -1;

        /// <summary>
        /// Filled once in Start with every slot; a slot with null Herodata is free.
        /// </summary>
        private readonly Dictionary<int, FormationHexagonRect> _rectDic = new Dictionary<int, FormationHexagonRect>(); // key= id,list[0] 中排 shift x
        /// <summary>
        /// A hero's entry is removed while it is carried out of a slot and added again on drop.
        /// </summary>
        private readonly Dictionary<long, FormationDragRect> _objDic = new Dictionary<long, FormationDragRect>(); // key为英雄id
        /// <summary>
        /// Slot under the cursor that accepts the dragged hero, or EmptyPosition.
        /// </summary>
        private int _currentRectId;

        // 表示start id, draging 结束之后判断坐标系id和起点id是否一致 
        private int _currenDragtRectId;
        /// <summary>
        /// True from drag begin to drag end; Update switches between hover tracking and mouse-down
        /// pick-up on it, and AddHeroInRect refuses while it is set.
        /// </summary>
        private bool _draggable;
        /// <summary>
        /// Set when a drag starts by clicking a slot; no FormationRect end event comes then, so
        /// Update ends the drag itself on mouse up.
        /// </summary>
        private bool _isdraghexrect;
        /// <summary>
        /// Hero being dragged; reset to null when the drag ends.
        /// </summary>
        private ProtoHero _ph;
        private FormationDragRect _currentDragItem;
        /// <summary>
        /// Show flag given to every new drag object and pushed to existing ones by ShowHeroOrNot.
        /// </summary>
        private bool _isShow;
        /// <summary>
        /// Slot currently highlighted under the cursor, so its colour can be reset when the cursor
        /// leaves it.
        /// </summary>
        private FormationHexagonRect _currentDragInItem;

        public bool InDrag => _draggable;

        public int Row => RowNum;

        public int Line => LineNum;

        public ProtoHero GetCurrentDragHero => _ph;


        /// <summary>
        /// 获取可用的飞机坐标数量
        /// </summary>
        /// <returns></returns>
        public int GetAvailablePlaneRectCount()
        {
            // With the grid from Start, column j 0 of every line is a plane slot, so the count is
            // at most LineNum, 5 by default.
            int cnt = 0;
            foreach (var kd in _rectDic)
            {
                if (kd.Value.GetIsPlane() && kd.Value.Herodata == null)
                {
                    cnt++;
                }
            }
            return cnt;
        }

        /// <summary>
        /// 获取可用的非飞机坐标的数量
        /// </summary>
        /// <returns></returns>
        public int GetAvailableOtherRectCount()
        {
            // With the default 5 by 5 grid, this counts at most 5 × 4 = 20 slots.
            int cnt = 0;
            foreach (var kd in _rectDic)
            {
                if (!kd.Value.GetIsPlane() && kd.Value.Herodata == null)
                {
                    cnt++;
                }
            }
            return cnt;
        }

        /// <summary>
        /// 根据id判断是否是飞机的坐标
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public bool IsPlaneRect(int position)
        {
            // Unknown ids count as not plane; AddHeroInRect rejects them earlier through
            // IsAvailableRect.
            if (!_rectDic.ContainsKey(position))
            {
                return false;
            }

            var fr = _rectDic[position];
            return fr.GetIsPlane();
        }
        public bool IsAvailableRect(int position)
        {
            // Unknown ids count as unavailable, so callers need no separate existence check.
            if (!_rectDic.ContainsKey(position))
            {
                return false;
            }

            var fr = _rectDic[position];
            return fr.Herodata == null;
        }
        public bool AddHeroInRect(ProtoHero ph, int position)
        {
            // Refuses a null hero and any placement while a drag is in progress.
            if (ph == null || _draggable)
            {
                return false;
            }

            if (!IsAvailableRect(position))
            {
                return false;
            }

            // Arms config is looked up by the hero's ArmsId; a hero without config cannot be
            // placed.
            var hc = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(ph.ArmsId);
            if (hc == null)
            {
                return false;
            }

            // Arms of type 4 may only stand on plane slots, and every other type only off them;
            // Update applies the same rule while hovering.
            bool planeOutsidePlaneRow = hc.Type == 4 && !IsPlaneRect(position);

            bool otherInPlaneRow = hc.Type != 4 && IsPlaneRect(position);
            
            if (planeOutsidePlaneRow || otherInPlaneRow)
            {
                return false;
            }
            
            // Spawns the drag object on the slot, then records the hero in both dictionaries;
            // _objDic.Add throws if this KeyId is already placed.
            FormationDragRect dragobj = Instantiate(Item);
            dragobj.SetData(ph, _isShow);
            dragobj.transform.SetParent(transform);
            dragobj.transform.position = _rectDic[position].transform.position;
            _rectDic[position].Herodata = ph;
            _objDic.Add(ph.KeyId, dragobj);
            RectIdChange.SafePostEvent(0, ph.KeyId);
            return true;
        }
        /// <summary>
        /// 1 参与驻守　2 进攻部队
        /// </summary>
        public void RefreshRectInfo(bool withDefend)
        {
            // Re-reads the battle-ready heroes and rebinds each placed object to the fresh data,
            // keeping its show flag; placed heroes missing from the list keep their old data.
            List<ProtoHero> plist = PlayerModel.PlayerData.GetCanBattleHero(withDefend);
            foreach (var hd in _objDic)
            {
                var ph = plist.Find((item) =>
                {
                    return item.KeyId == hd.Value.GetData().KeyId;
                });
                if (ph != null)
                {
                    hd.Value.Clear(false);
                    hd.Value.SetData(ph, hd.Value.GetIsShow());
                }
            }
        }
        public List<RectInfo> GetListData()
        {
            List<RectInfo> rectinfolist = new List<RectInfo>();
            foreach (var heroObj in _objDic)
            {
                RectInfo objRectinfo = new RectInfo();
                objRectinfo.HeroId = heroObj.Value.GetData().KeyId;
                // Position is the first slot whose Herodata has this hero's KeyId; if none
                // matches, Position keeps RectInfo's default.
                var heroSlots = _rectDic.Where(slot=>slot.Value.Herodata != null && heroObj.Value.GetData().KeyId == slot.Value.Herodata.KeyId);
                foreach (var heroSlot in heroSlots)
                {
                    objRectinfo.Position = heroSlot.Key;
                    break;
                }

                rectinfolist.Add(objRectinfo);
            }

            return rectinfolist;
        }
        #region MyRegion

        protected override void Awake()
        {
            // Overrides the Singleton base Awake without calling it; the grid is built in Start
            // instead.
            Debug.Log("Formation Awake Do Nothing");
        }

        protected void Start()
        {
            // Builds slots from the last line down. Column 0 becomes the plane column. x is 27.9 ×
            // j, z is 24.1 × i, and odd lines move 14 left to form the hex stagger; e.g. i 1, j 2
            // gives x 41.8, z 24.1. y is a small random offset between 0.01 and 0.1.
            for (var i = LineNum - 1; i >= 0; i--)
            {
                for (var j = RowNum - 1; j >= 0; j--)
                {
                    var rect = Rect.AddChildAsLastSibling(transform);
                    rect.SetPlane(j == 0 ? true : false);
                    rect.Id = BattleLogic.Model.Formation.VectorToPosition(j, i);
                    if (i % 2 != 0)
                    {
                        rect.transform.position = StartPoint.position + new Vector3(27.9f * j - 14, UnityEngine.Random.Range(0.01f, 0.1f), 24.1f * i);
                    }
                    else
                    {
                        rect.transform.position = StartPoint.position + new Vector3(27.9f * j, UnityEngine.Random.Range(0.01f, 0.1f), 24.1f * i);
                    }

                    // Throws if VectorToPosition gives two slots the same id.
                    _rectDic.Add(rect.Id, rect);
                }
            }

            // The formation UI is opened only after every slot exists.
            CODWindowManager.Instance.Open(UiViewEnum.PvpFormationView);
        }
        protected void OnEnable()
        {
            FormationRect.OnHeroCellDragBegin += OnHeroCellDragBegin;
            FormationRect.OnHeroCellDragEnd += OnHeroCellDragEnd;

            Ui.PvpFormationView.ShowHeroOrNot += ShowHeroOrNot;
            Ui.PvpFormationView.OnFormationQuit += OnFormationQuit;
            Ui.PvpFormationView.FillServerData += ChangeFormation;
            Ui.PvpFormationView.ResetHero += ResetHero;
        }
        protected override void OnDisable()
        {
            base.OnDisable();
            FormationRect.OnHeroCellDragBegin -= OnHeroCellDragBegin;
            FormationRect.OnHeroCellDragEnd -= OnHeroCellDragEnd;
            Ui.PvpFormationView.ShowHeroOrNot -= ShowHeroOrNot;
            Ui.PvpFormationView.OnFormationQuit -= OnFormationQuit;
            Ui.PvpFormationView.FillServerData -= ChangeFormation;
            Ui.PvpFormationView.ResetHero -= ResetHero;
        }

        protected void Update()
        {
            // In View mode the formation is read-only and all mouse input is ignored.
            if (PlayerModel.PlayerData.BattleFormationType == FormationType.View)
            {
                return;
            }

            if (_draggable)
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;

                if (Physics.Raycast(ray, out hit))
                {
                    // Slot colliders sit on children of FormationHexagonRect, so a hit counts as a
                    // slot through its parent.
                    if (hit.transform.parent != null && hit.transform.parent.GetComponent<FormationHexagonRect>() != null)
                    {
                        // Moving onto a different slot restores the previous slot's colour.
                        if (_currentDragInItem != null
                            && _currentDragInItem.Id != hit.transform.parent.GetComponent<FormationHexagonRect>().Id)
                        {
                            _currentDragInItem.ResetColor();
                        }

                        _currentDragInItem = hit.transform.parent.GetComponent<FormationHexagonRect>();

                        // Applies the same arms-type rule as AddHeroInRect to colour the slot. An
                        // occupied slot can still be accepted, which leads to a swap or
                        // replacement on drop.
                        if (_currentDragItem != null)
                        {
                            var hc = _currentDragItem.GetArmsData();
                            var type = hc.Type;
                            if (type == 4)
                            {
                                if (_currentDragInItem.GetIsPlane())
                                {
                                    _currentDragInItem.SetAble(true);
                                    _currentRectId = _currentDragInItem.Id;
                                }
                                else
                                {
                                    _currentDragInItem.SetAble(false);
                                    _currentRectId = EmptyPosition;
                                }
                            }
                            else
                            {
                                if (hit.transform.parent.GetComponent<FormationHexagonRect>().GetIsPlane())
                                {
                                    _currentDragInItem.SetAble(false);
                                    _currentRectId = EmptyPosition;
                                }
                                else
                                {
                                    _currentDragInItem.SetAble(true);
                                    _currentRectId = _currentDragInItem.Id;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Off the grid: clear any highlight and drop the target, so releasing here
                        // discards the hero.
                        if (_currentDragInItem != null)
                        {
                            _currentDragInItem.ResetColor();
                            _currentDragInItem = null;
                        }

                        if (_currentDragItem)
                        {
                            _currentDragItem.transform.position = hit.point;
                        }

                        _currentRectId = EmptyPosition;
                    }

                    // The carried object follows the ray hit point every frame, over slots as
                    // well.
                    if (_currentDragItem != null)
                    {
                        _currentDragItem.transform.position = hit.point;
                    }
                }

                // drag from rect: mouse up -> drag end event
                if (_isdraghexrect && Input.GetMouseButtonUp(0))
                {
                    OnHeroCellDragEnd();
                }
            }
            else
            {
                // hexagon rect drag begin - mouse down.
                if (!Input.GetMouseButtonDown(0))
                {
                    return;
                }

                if (Camera.main == null)
                {
                    return;
                }

                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;

                if (!Physics.Raycast(ray, out hit))
                {
                    return;
                }

                if (hit.transform.parent == null || hit.transform.parent.GetComponent<FormationHexagonRect>() == null)
                {
                    return;
                }

                // if no hero in rect, should not start drag
                if (hit.transform.parent.GetComponent<FormationHexagonRect>().Herodata == null)
                {
                    return;
                }


                // Picking up takes the hero out of its slot and out of _objDic and reuses its
                // object as the drag item. The source slot id is kept so a drop on another
                // occupied slot can swap the two heroes.
                _ph = hit.transform.parent.GetComponent<FormationHexagonRect>().Herodata;
                hit.transform.parent.GetComponent<FormationHexagonRect>().Herodata = null;
                _currentDragItem = _objDic[_ph.KeyId];
                _currenDragtRectId = hit.transform.parent.GetComponent<FormationHexagonRect>().Id;
                _objDic.Remove(_ph.KeyId);
                _draggable = true; // drag begin
                _isdraghexrect = true; // drag from rect 
            }
        }

        /// <summary>
        /// 重置阵型的接口
        /// </summary> 
        private void ResetHero(long heroid)
        {
            // Clears the hero's object and removes its entry, then frees any slot still naming it.
            if (_objDic.ContainsKey(heroid))
            {
                var fdr = _objDic[heroid];
                _objDic.Remove(heroid);
                fdr.Clear(true);
            }
            // Empties the slot that holds heroid.
            foreach (var kv in _rectDic)
            {
                if (kv.Value.Herodata != null && kv.Value.Herodata.KeyId == heroid)
                {
                    kv.Value.Herodata = null;
                }
            }

            // Any object still being carried is cleared too.
            if (_currentDragItem != null)
            {
                _currentDragItem.Clear(true);
            }
        }

        private void ChangeFormation(RectInfoList value)
        {
            // Every slot and object is cleared first, posting (id, 0) per hero; null value just
            // leaves the grid empty.
            foreach (var kv in _rectDic)
            {
                kv.Value.Herodata = null;
            }

            foreach (var kv in _objDic)
            {
                RectIdChange.SafePostEvent(kv.Key, 0);
                kv.Value.Clear(true);
            }

            _objDic.Clear();
            if (value == null)
            {
                return;
            }

            List<HeroState> hslist = new List<HeroState>();
            hslist.Add(HeroState.Idle);
            // Idle heroes are always accepted; Type 2 also accepts heroes in Defend state.
            if (value.Type == 2)
            {
                hslist.Add(HeroState.Defend);
            }

            foreach (var rd in value.RectInfos)
            {
                // Entries are skipped for unknown slots, unknown heroes, heroes with no troops or
                // in another state. There is no arms-type check here, and a repeated HeroId throws
                // at _objDic.Add.
                if (!_rectDic.ContainsKey(rd.Position))
                {
                    continue;
                }

                ProtoHero ph = PlayerModel.PlayerData.GetHeroDataByKeyId(rd.HeroId);
                if (ph == null || ph.ArmsNum <= 0 || !hslist.Contains(ph.HeroState))
                {
                    continue;
                }

                FormationDragRect dragobj = Instantiate(Item);
                dragobj.SetData(ph, _isShow);
                dragobj.transform.SetParent(transform);
                dragobj.transform.position = _rectDic[rd.Position].transform.position;
                _rectDic[rd.Position].Herodata = ph;
                _objDic.Add(rd.HeroId, dragobj);
                RectIdChange.SafePostEvent(0, ph.KeyId);
            }
        }

        /// <summary>
        /// Show address by （x,z)
        /// </summary>
        /// <param name="rectid"></param>
        public void ShowIdXy(string rectid)
        {
            // A failed parse leaves tmp at 0, so non-numeric input looks up slot 0.
            int.TryParse(rectid, out var tmp);
            if (!_rectDic.ContainsKey(tmp))
            {
                return;
            }

            // Builds "x;z;" from the local position of each direct child of the slot.
            string xy = _rectDic[tmp].transform.Cast<Transform>().Aggregate(string.Empty, (current, obj) => current + (obj.localPosition.x + ";" + obj.localPosition.z + ";"));
            Debug.Log("坐标:" + xy);
        }

        public void ShowAllIdAndXy()
        {
            foreach (var rect in _rectDic)
            {
                // Logs every slot id with its world x and z.
                Debug.LogError(rect.Key + " " + rect.Value.transform.position.x + " " + rect.Value.transform.position.z);
            }
        }
        private void ShowHeroOrNot(bool value)
        {
            // The flag also applies to objects spawned later.
            _isShow = value;
            foreach (var fdr in _objDic)
            {
                fdr.Value.SetIsShow(_isShow);
            }
        }
        private void OnFormationQuit()
        {
            // Only the objects are cleared; both dictionaries and slot Herodata are left as they
            // are.
            foreach (var fdr in _objDic)
            {
                fdr.Value.Clear(true);
            }
        }

        /// <summary>
        /// 替换的时候　拖动的就是配置的ProtoHero
        /// </summary>
        private void OnHeroCellDragBegin(ProtoHero ph)
        {
            if (PlayerModel.PlayerData.BattleFormationType == FormationType.View)
            {
                return;
            }

            // A null hero starts no drag, and _draggable stays false.
            _ph = ph;
            if (_ph == null)
            {
                return;
            }

            _currenDragtRectId = EmptyPosition; // 默认值　用于判断drag是否是在阵型中拖动
            // A new object is spawned for the list hero; it joins _objDic only when it is dropped
            // on a slot.
            _currentDragItem = Instantiate(Item);
            _currentDragItem.SetData(_ph, _isShow);
            _currentDragItem.transform.SetParent(transform);
            _draggable = true;
        }

        private void OnHeroCellDragEnd()
        {
            if (PlayerModel.PlayerData.BattleFormationType == FormationType.View)
            {
                return;
            }

            if (_currentDragInItem != null)
            {
                // Dropping on a rejected slot shows a message: a plane slot gets the Planeonly
                // text, any other slot the Planegrid text; _currentRectId is already
                // EmptyPosition, so the hero is discarded below.
                if (!_currentDragInItem.GetAble())
                {
                    var info = new MessageBoxInfo();
                    info.ConfirmText = LangUtil.GetString("UI_Common_Confirm");
                    info.ConfirnAction = Empty;
                    if (_currentDragInItem.GetIsPlane())
                    {
                        info.Contents = LangUtil.GetString("UI_Message_Text_Planeonly");
                    }
                    else
                    {
                        info.Contents = LangUtil.GetString("UI_Message_Text_Planegrid");
                    }

                    MessageBoxManager.Show(info);
                }

                _currentDragInItem.ResetColor();
                _currentDragInItem = null;
            }

            if (_ph == null)
            {
                return;
            }

            _draggable = false;

            // No valid target: the carried object is cleared, (KeyId, 0) is posted, and the hero
            // leaves _objDic.
            if (_currentRectId == EmptyPosition)
            {
                _currentDragItem.Clear(true);
                RectIdChange.SafePostEvent(_ph.KeyId, 0);
                if (_objDic.ContainsKey(_ph.KeyId))
                {
                    _objDic.Remove(_ph.KeyId);
                }
            }
            else
            {
                // An empty target gives heroid 0, which reaches the last branch unless _objDic
                // holds key 0. Dropping a hero back on its own source slot lands there too,
                // because pick-up already emptied that slot.
                long heroid = _rectDic[_currentRectId].Herodata == null ? 0 : _rectDic[_currentRectId].Herodata.KeyId;

                if (_objDic.ContainsKey(heroid))
                {
                    ProtoHero ph = _rectDic[_currentRectId].Herodata;
                    // Swap when the drag began on a slot: hero A from slot 3 dropped on slot 7
                    // holding B moves B and its object to slot 3 and puts A on slot 7.
                    if (_rectDic.ContainsKey(_currenDragtRectId))
                    {
                        _rectDic[_currenDragtRectId].Herodata = ph;
                        _objDic[ph.KeyId].transform.position = _rectDic[_currenDragtRectId].transform.position;

                        _rectDic[_currentRectId].Herodata = _ph;
                        _currentDragItem.transform.position = _rectDic[_currentRectId].transform.position;
                        if (_objDic.ContainsKey(_ph.KeyId))
                        {
                            _objDic[_ph.KeyId] = _currentDragItem;
                        }
                        else
                        {
                            _objDic.Add(_ph.KeyId, _currentDragItem);
                        }

                        RectIdChange.SafePostEvent(0, 0);
                    }
                    else
                    {
                        // The drag came from the hero list, so the occupant is replaced: its
                        // object is cleared and removed, and (occupant, new) is posted.
                        if (_objDic.ContainsKey(ph.KeyId))
                        {
                            _objDic[ph.KeyId].Clear(true);
                            _objDic.Remove(ph.KeyId);
                        }

                        _rectDic[_currentRectId].Herodata = _ph;
                        _currentDragItem.transform.position = _rectDic[_currentRectId].transform.position;

                        if (_objDic.ContainsKey(_ph.KeyId))
                        {
                            _objDic[_ph.KeyId] = _currentDragItem;
                        }
                        else
                        {
                            _objDic.Add(_ph.KeyId, _currentDragItem);
                        }

                        RectIdChange.SafePostEvent(heroid, _ph.KeyId);
                    }
                }
                else
                {
                    // Empty target: the hero takes the slot and (0, KeyId) is posted, since heroid
                    // is 0.
                    if (_objDic.ContainsKey(_ph.KeyId))
                    {
                        _objDic[_ph.KeyId] = _currentDragItem;
                    }
                    else
                    {
                        _objDic.Add(_ph.KeyId, _currentDragItem);
                    }

                    _rectDic[_currentRectId].Herodata = _ph;
                    _currentDragItem.transform.position = _rectDic[_currentRectId].transform.position;
                    RectIdChange.SafePostEvent(heroid, _ph.KeyId);
                }
            }

            // Clearing the hero and object here ends the drag state for the next drag.
            _ph = null;
            _currentDragItem = null;
        }

        /// <summary>
        /// No-op confirm action for the drop-rejection message box.
        /// </summary>
        private void Empty()
        {
            
        }

        #endregion
    }
}
