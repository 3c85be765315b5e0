/*
 * Drives the backpack window. Category toggles pick a type code. ShowType gathers matching items,
 * weapons and out buildings from PlayerModel.PlayerData, sorts them and splits them into
 * fixed-width rows for BagScroll. UpdateNew scans the same data for IsNew == 1 entries and sets
 * the "new" markers on the category toggles. Static ItemRect and EventHelper events, subscribed
 * only while enabled, refresh the list, open the detail panel or record check-box picks in
 * ModelView.SelectedItemVec. Multi-choose mode, shown only under the equipment toggle, and the
 * rarity toggles post events to the item cells.
 */
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.BackPack;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.ModelView.Ui;
using Assets.CustomAssets.Scripts.View.Ui.BackPackView;
using Com.Albetro.Cod.Protocol;
using CustomAssets.Scripts.Foundation.VersionBranch;
using CustomAssets.Scripts.View.Components;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.BackPackView
{
    /// <summary>
    /// The generic argument ties the window to BackPackModelView, whose SelectedItemVec holds the
    /// multi-choose picks.
    /// </summary>
    public class BackPackView : Window<BackPackModelView>
    {
        [SerializeField] protected Button BackBtn;
        [SerializeField] protected BackPackController BagScroll;
        [SerializeField] protected ItemDetailRect Detail;
        [SerializeField] protected ItemBar Bar;
        [SerializeField] protected Text TipsTxt;

        /// <summary>
        /// OnToggleChange maps each category toggle to a type code for ShowType: All 0, NewGet -1,
        /// Item 1, Equip 5, CaiLiao 4, Event 6, Others 7.
        /// </summary>
        [SerializeField] protected CodToggle AllTog;
        [SerializeField] protected CodToggle NewGetTog;
        [SerializeField] protected CodToggle ItemTog;
        [SerializeField] protected CodToggle EquipTog;
        [SerializeField] protected CodToggle CaiLiaoTog;

        [SerializeField] protected CodToggle EventTog;
        [SerializeField] protected CodToggle OthersTog;

        /// <summary>
        /// Marker holders paired with the category toggles; UpdateNew sets them through SetNew
        /// using the same type codes.
        /// </summary>
        [SerializeField] protected CodItemToggle AllTogForNew;
        [SerializeField] protected CodItemToggle NewGetTogForNew;
        [SerializeField] protected CodItemToggle ItemTogForNew;
        [SerializeField] protected CodItemToggle EquipTogForNew;
        [SerializeField] protected CodItemToggle CaiLiaoTogForNew;

        [SerializeField] protected CodItemToggle EventTogForNew;
        [SerializeField] protected CodItemToggle OthersTogForNew;

        /// <summary>
        /// These rarity filters are optional: each one is null-checked before use.
        /// </summary>
        [SerializeField] protected Toggle AllChooseTog;

        [SerializeField] protected Toggle GreenTog;
        [SerializeField] protected Toggle BlueTog;
        [SerializeField] protected Toggle PurpleTog;

        /// <summary>
        /// The multi-choose panel is shown only while EquipTog is on.
        /// </summary>
        [SerializeField] protected GameObject MutilChooseObj;
        [SerializeField] protected Button MutilChooseBtn;
        [SerializeField] protected Button ChooseCompletBtn;

        [SerializeField] protected GameObject ChooseSubBtns;

        /// <summary>
        /// Last type passed to ShowType, reused by ItemUpdate so an outside update rebuilds the
        /// list under the same filter.
        /// </summary>
        private int _currenttype;
        /// <summary>
        /// Current multi-choose state, posted with BackPackCheckBoxAction.
        /// </summary>
        private bool _showMutilChoose;

        /// <summary>
        /// Left empty; the list and markers are redrawn only by ShowType and UpdateNew, from this
        /// class's toggles and events.
        /// </summary>
        protected override void Refresh(object dataChangedInfos = null)
        {
        }

        /// <summary>
        /// Handlers go on static events, so OnDisable removes them again; without that, a hidden or
        /// destroyed window would keep receiving clicks and updates.
        /// </summary>
        protected void OnEnable()
        {
            ItemRect.ItemClick += ItemClick;
            ItemRect.CheckBoxClick += OnClickCheckBox;
            EventHelper.ItemUpdate += ItemUpdate;
        }

        protected void OnDisable()
        {
            ItemRect.ItemClick -= ItemClick;
            ItemRect.CheckBoxClick -= OnClickCheckBox;
            EventHelper.ItemUpdate -= ItemUpdate;
        }

        /// <summary>
        /// Rebuilds the list for the stored type, so the chosen category stays selected.
        /// </summary>
        void ItemUpdate()
        {
            ShowType(_currenttype);
        }

        /// <summary>
        /// Listeners are wired before the first draw. The window then leaves multi-choose, shows
        /// type 0 (all) and sets the new markers. Only the optional toggles and buttons are
        /// null-checked.
        /// </summary>
        private void Start()
        {
            AllTog.AddListener(OnToggleChange);
            NewGetTog.AddListener(OnToggleChange);
            ItemTog.AddListener(OnToggleChange);
            EquipTog.AddListener(OnToggleChange);
            CaiLiaoTog.AddListener(OnToggleChange);
            EventTog.AddListener(OnToggleChange);
            OthersTog.AddListener(OnToggleChange);
            BackBtn.onClick.AddListener(OnBackClick);
            if (AllChooseTog != null)
            {
                AllChooseTog.onValueChanged.AddListener(OnAllRareToggleChange);
            }

            if (GreenTog != null)
            {
                GreenTog.onValueChanged.AddListener(OnGreenToggleChange);
            }

            if (BlueTog != null)
            {
                BlueTog.onValueChanged.AddListener(OnBlueToggleChange);
            }

            if (PurpleTog != null)
            {
                PurpleTog.onValueChanged.AddListener(OnPurpleToggleChange);
            }

            if (MutilChooseBtn != null)
            {
                MutilChooseBtn.onClick.AddListener(OnClickEditChooseBtn);
            }

            if (ChooseCompletBtn != null)
            {
                ChooseCompletBtn.onClick.AddListener(OnClickChooseCompletBtn);
            }


            CheckMutilChoose();
            ShowType();
            UpdateNew();
        }

        void OnBackClick()
        {
            // UpdateNewGet runs on PlayerData before the window closes without animation.
            PlayerModel.PlayerData.UpdateNewGet();
            Close(WindowAni.CloseAniNone, null);
        }

        /// <summary>
        /// Each toggle that is on calls ShowType. If more than one is on, the last in this order
        /// decides the list and _currenttype. CheckMutilChoose then leaves multi-choose and clears
        /// selections on every category change.
        /// </summary>
        void OnToggleChange()
        {
            if (AllTog.IsOn)
            {
                ShowType(0);
            }

            if (NewGetTog.IsOn)
            {
                ShowType(-1);
            }

            if (ItemTog.IsOn)
            {
                ShowType(1);
            }

            if (EquipTog.IsOn)
            {
                ShowType(5);
            }

            if (CaiLiaoTog.IsOn)
            {
                ShowType(4);
            }

            if (EventTog.IsOn)
            {
                ShowType(6);
            }

            if (OthersTog.IsOn)
            {
                ShowType(7);
            }

            CheckMutilChoose();
        }

        /// <summary>
        /// Rebuilds the list for one type code: collects ItemAgent wrappers, sorts them with
        /// ProtoSort, then either shows an empty tip or splits them into rows. A code with no case
        /// gives an empty list and the shared empty tip. The detail panel is hidden on every
        /// rebuild.
        /// </summary>
        void ShowType(int type = 0)
        {
            _currenttype = type;
            Detail.gameObject.SetActive(false);
            var arr = new List<ItemAgent>();
            switch (type)
            {
                // Code -1 keeps only entries whose GainTime passes CheckGainTime (within the last
                // day), taken from items, weapons and out buildings.
                case -1:
                {
                    if (PlayerModel.PlayerData.ItemData != null)
                    {
                        for (int i = 0; i < PlayerModel.PlayerData.ItemData.Count; i++)
                        {
                            var itemData = PlayerModel.PlayerData.ItemData[i];
                            if (CheckGainTime(itemData.GainTime))
                            {
                                var item = new ItemAgent();
                                item.Type = RewardType.Item;
                                item.ItemData = itemData;
                                arr.Add(item);
                            }
                        }
                    }

                    if (PlayerModel.PlayerData.WeaponInfos != null)
                    {
                        foreach (var weaponInfo in PlayerModel.PlayerData.WeaponInfos)
                        {
                            if (CheckGainTime(weaponInfo.GainTime))
                            {
                                var item = new ItemAgent();
                                item.Type = RewardType.Weapon;
                                item.WeaponData = weaponInfo;
                                arr.Add(item);
                            }
                        }
                    }

                    if (PlayerModel.PlayerData.OutBuildingDic != null)
                    {
                        // Dictionary values are copied to a list so they can be sorted; the final
                        // order still comes from ProtoSort over the whole list.
                        var outList = new List<OutBuildingInfo>();
                        foreach (var kv in PlayerModel.PlayerData.OutBuildingDic)
                        {
                            outList.Add(kv.Value);
                        }

                        outList.Sort(OutBuildingSort);
                        foreach (var outBuildingInfo in outList)
                        {
                            if (CheckGainTime(outBuildingInfo.GainTime))
                            {
                                var item = new ItemAgent();
                                item.Type = RewardType.OutBuilding;
                                item.OutBuildingData = outBuildingInfo;
                                arr.Add(item);
                            }
                        }
                    }

                    break;
                }
                // Code 0 takes every item, weapon and out building with no filter.
                case 0:
                {
                    if (PlayerModel.PlayerData.ItemData != null)
                    {
                        foreach (var itemData in PlayerModel.PlayerData.ItemData)
                        {
                            var item = new ItemAgent();
                            item.Type = RewardType.Item;
                            item.ItemData = itemData;
                            arr.Add(item);
                        }
                    }

                    if (PlayerModel.PlayerData.WeaponInfos != null)
                    {
                        foreach (var weaponInfo in PlayerModel.PlayerData.WeaponInfos)
                        {
                            var item = new ItemAgent();
                            item.Type = RewardType.Weapon;
                            item.WeaponData = weaponInfo;
                            arr.Add(item);
                        }
                    }

                    if (PlayerModel.PlayerData.OutBuildingDic != null)
                    {
                        var outList = new List<OutBuildingInfo>();
                        foreach (var kv in PlayerModel.PlayerData.OutBuildingDic)
                        {
                            outList.Add(kv.Value);
                        }

                        outList.Sort(OutBuildingSort);
                        foreach (var outBuildingInfo in outList)
                        {
                            var item = new ItemAgent();
                            item.Type = RewardType.OutBuilding;
                            item.OutBuildingData = outBuildingInfo;
                            arr.Add(item);
                        }
                    }

                    break;
                }
                // Codes 1, 4 and 7 keep items whose GdsItem entry has a Label equal to the code;
                // items with no entry are skipped.
                case 1:
                {
                    if (PlayerModel.PlayerData.ItemData != null)
                    {
                        foreach (var itemData in PlayerModel.PlayerData.ItemData)
                        {
                            var item = GdsManager.Instance.GetGds<GdsItem>().GetItemById(itemData.ItemId);
                            if (item != null && item.Label == 1)
                            {
                                var item1 = new ItemAgent();
                                item1.Type = RewardType.Item;
                                item1.ItemData = itemData;
                                arr.Add(item1);
                            }
                        }
                    }

                    break;
                }
                // Code 5 takes all weapons.
                case 5:
                {
                    if (PlayerModel.PlayerData.WeaponInfos != null)
                    {
                        foreach (var weaponInfo in PlayerModel.PlayerData.WeaponInfos)
                        {
                            var item = new ItemAgent();
                            item.Type = RewardType.Weapon;
                            item.WeaponData = weaponInfo;
                            arr.Add(item);
                        }
                    }

                    break;
                }
                case 4:
                {
                    if (PlayerModel.PlayerData.ItemData != null)
                    {
                        foreach (var itemData in PlayerModel.PlayerData.ItemData)
                        {
                            var item = GdsManager.Instance.GetGds<GdsItem>().GetItemById(itemData.ItemId);
                            if (item != null && item.Label == 4)
                            {
                                var item1 = new ItemAgent();
                                item1.Type = RewardType.Item;
                                item1.ItemData = itemData;
                                arr.Add(item1);
                            }
                        }
                    }

                    break;
                }
                // Code 6 takes items labelled 6 plus every out building, with no gain-time check.
                case 6:
                {
                    if (PlayerModel.PlayerData.ItemData != null)
                    {
                        foreach (var itemData in PlayerModel.PlayerData.ItemData)
                        {
                            var item = GdsManager.Instance.GetGds<GdsItem>().GetItemById(itemData.ItemId);
                            if (item != null && item.Label == 6)
                            {
                                var item1 = new ItemAgent();
                                item1.Type = RewardType.Item;
                                item1.ItemData = itemData;
                                arr.Add(item1);
                            }
                        }
                    }

                    if (PlayerModel.PlayerData.OutBuildingDic != null)
                    {
                        var outList = new List<OutBuildingInfo>();
                        foreach (var kv in PlayerModel.PlayerData.OutBuildingDic)
                        {
                            outList.Add(kv.Value);
                        }

                        outList.Sort(OutBuildingSort);
                        foreach (var outBuildingInfo in outList)
                        {
                            var item = new ItemAgent();
                            item.Type = RewardType.OutBuilding;
                            item.OutBuildingData = outBuildingInfo;
                            arr.Add(item);
                        }
                    }
                }
                    break;
                case 7:
                {
                    if (PlayerModel.PlayerData.ItemData != null)
                    {
                        foreach (var itemData in PlayerModel.PlayerData.ItemData)
                        {
                            var item = GdsManager.Instance.GetGds<GdsItem>().GetItemById(itemData.ItemId);
                            if (item != null && item.Label == 7)
                            {
                                var item1 = new ItemAgent();
                                item1.Type = RewardType.Item;
                                item1.ItemData = itemData;
                                arr.Add(item1);
                            }
                        }
                    }

                    break;
                }
            }

            // Sorted by ProtoSort key, highest first, across all kinds at once.
            arr.Sort(ProtoSort);


            // The empty-tip text depends on the type: -1 and 0 each have their own key, and all
            // other codes share one. Passing an empty row list clears the scroll.
            if (arr.Count <= 0)
            {
                TipsTxt.gameObject.SetActive(true);
                switch (type)
                {
                    case -1:
                        TipsTxt.text = LangUtil.GetString("UI_Bag_Text_Empty2");
                        break;
                    case 0:
                        TipsTxt.text = LangUtil.GetString("UI_Bag_Text_Empty1");
                        break;
                    default:
                        TipsTxt.text = LangUtil.GetString("UI_Bag_Text_Empty3");
                        break;
                }

                BagScroll.SetData(new List<List<ItemAgent>>());
            }
            else
            {
                TipsTxt.gameObject.SetActive(false);

                var num = arr.Count;
                // The row width is 6 on the IsFuture branch, otherwise
                // ItemBar.NumLineBackPackView.
                var lineCount = VersionBranch.IsFuture ? 6 : ItemBar.NumLineBackPackView;

                // Example with 14 entries and width 6: CeilToInt(14/6f) = 3 rows, j runs 0-5, 6-11
                // and 12-17, and the j < Count check trims the last row to 2 entries.
                var lineLen = Mathf.CeilToInt(num * 1f / lineCount);
                var arr1 = new List<List<ItemAgent>>();
                for (int i = 0; i < lineLen; i++)
                {
                    var arr2 = new List<ItemAgent>();
                    for (int j = i * lineCount; j < (i + 1) * lineCount; j++)
                    {
                        if (j < arr.Count)
                        {
                            arr2.Add(arr[j]);
                        }
                    }

                    arr1.Add(arr2);
                }

                BagScroll.SetData(arr1);
            }
        }

        /// <summary>
        /// Orders out buildings by their GdsOutbuildings Sort value, highest first; equal values
        /// return 0. Both lookups are dereferenced directly, so each ConfigId needs an entry.
        /// </summary>
        private int OutBuildingSort(OutBuildingInfo outa, OutBuildingInfo outb)
        {
            var lla = GdsManager.Instance.GetGds<GdsOutbuildings>().GetItemById(outa.ConfigId);
            var llb = GdsManager.Instance.GetGds<GdsOutbuildings>().GetItemById(outb.ConfigId);
            if (lla.Sort > llb.Sort)
            {
                return -1;
            }

            if (lla.Sort < llb.Sort)
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Server time is divided by 1000 and compared with gainTime in the same unit; true when
        /// the gap is under 24*60*60 = 86400. Example: now 1,000,000 and gain 950,000 give x =
        /// 50,000, so true; gain 900,000 gives 100,000, so false. A gain time later than now gives
        /// a negative x and also counts.
        /// </summary>
        private bool CheckGainTime(long gainTime)
        {
            int gap = 24 * 60 * 60;
            var now = (int)(Utility.GetServerTime() / 1000);
            var x = now - (int)gainTime;
            if (x < gap)
                return true;

            return false;
        }

        /// <summary>
        /// The key depends on the kind: items and out buildings use their Gds Sort value, and
        /// weapons use GetCurrentPower(). All kinds are ranked on that one numeric scale. Any other
        /// kind keeps key 0.
        /// </summary>
        private int ProtoSort(ItemAgent a, ItemAgent b)
        {
            int aID = 0;
            int bID = 0;
            switch (a.Type)
            {
                case RewardType.Item:
                    aID = GdsManager.Instance.GetGds<GdsItem>().GetItemById(a.ItemData.ItemId).Sort;
                    break;
                case RewardType.Weapon:
                    aID = a.WeaponData.GetCurrentPower();
                    break;
                case RewardType.OutBuilding:
                    aID = GdsManager.Instance.GetGds<GdsOutbuildings>().GetItemById(a.OutBuildingData.ConfigId).Sort;
                    break;
            }

            switch (b.Type)
            {
                case RewardType.Item:
                    bID = GdsManager.Instance.GetGds<GdsItem>().GetItemById(b.ItemData.ItemId).Sort;
                    break;
                case RewardType.Weapon:
                    bID = b.WeaponData.GetCurrentPower();
                    break;
                case RewardType.OutBuilding:
                    bID = GdsManager.Instance.GetGds<GdsOutbuildings>().GetItemById(b.OutBuildingData.ConfigId).Sort;
                    break;
            }

            // Example: keys 10 and 3 return -1, placing a before b. List.Sort is not stable, so
            // entries with equal keys may come out in any order.
            if (aID > bID)
            {
                return -1;
            }

            if (aID < bID)
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Shows the detail panel if hidden, fills it with the clicked entry, then recomputes the
        /// new markers; line and index are not used.
        /// </summary>
        void ItemClick(int line, int index, ItemAgent data)
        {
            if (!Detail.gameObject.activeSelf)
                Detail.gameObject.SetActive(true);

            if (Detail.gameObject.activeSelf)
            {
                Detail.SetData(data);
                UpdateNew();
            }
        }

        /// <summary>
        /// Computes a per-type "new" flag for the category markers. Keys -1 to 6 start false, so
        /// every marker with a case below is reset on each call.
        /// </summary>
        private void UpdateNew()
        {
            Dictionary<int, bool> dic = new Dictionary<int, bool>();
            dic.Add(-1, false);
            dic.Add(0, false);
            dic.Add(1, false);
            dic.Add(2, false);
            dic.Add(3, false);
            dic.Add(4, false);
            dic.Add(5, false);
            dic.Add(6, false);

            if (PlayerModel.PlayerData.ItemData != null)
            {
                foreach (var protoItem in PlayerModel.PlayerData.ItemData)
                {
                    var invstory = GdsManager.Instance.GetGds<GdsItem>().GetItemById(protoItem.ItemId);
                    // An item with IsNew == 1 marks its label, the all key 0, and key -1 if gained
                    // within the last day. A label that was not seeded is added, so the indexer
                    // writes below never miss.
                    if (invstory != null && protoItem.IsNew == 1)
                    {
                        if (dic.ContainsKey(invstory.Label))
                        {
                            dic[invstory.Label] = true;
                        }
                        else
                        {
                            dic.Add(invstory.Label, true);
                        }

                        dic[0] = true;
                        if (CheckGainTime(protoItem.GainTime))
                        {
                            dic[-1] = true;
                        }
                    }
                }
            }

            if (PlayerModel.PlayerData.WeaponInfos != null)
            {
                foreach (var weaponInfo in PlayerModel.PlayerData.WeaponInfos)
                {
                    // New weapons mark 0 and 5, and new out buildings below mark 0 and 6, matching
                    // the lists ShowType builds for those codes.
                    if (weaponInfo.IsNew == 1)
                    {
                        dic[0] = true;
                        dic[5] = true;
                        if (CheckGainTime(weaponInfo.GainTime))
                        {
                            dic[-1] = true;
                        }
                    }
                }
            }

            if (PlayerModel.PlayerData.OutBuildingDic != null)
            {
                foreach (var kv in PlayerModel.PlayerData.OutBuildingDic)
                {
                    if (kv.Value.IsNew == 1)
                    {
                        dic[0] = true;
                        dic[6] = true;
                        if (CheckGainTime(kv.Value.GainTime))
                        {
                            dic[-1] = true;
                        }
                    }
                }
            }


            // Keys with no case here (2, 3, 7 and any added label) update no marker. Example: a
            // single new weapon gained two days ago sets 0 and 5 to true, while -1 stays false.
            foreach (var valuePair in dic)
            {
                switch (valuePair.Key)
                {
                    case -1:
                        NewGetTogForNew.SetNew(valuePair.Value);
                        break;
                    case 0:
                        AllTogForNew.SetNew(valuePair.Value);
                        break;
                    case 1:
                        ItemTogForNew.SetNew(valuePair.Value);
                        break;
                    case 5:
                        EquipTogForNew.SetNew(valuePair.Value);
                        break;
                    case 4:
                        CaiLiaoTogForNew.SetNew(valuePair.Value);
                        break;
                    case 6:
                        EventTogForNew.SetNew(valuePair.Value);
                        break;
                }
            }
        }


        /// <summary>
        /// Keeps SelectedItemVec free of duplicates: it adds only if missing and removes only if
        /// present; any other call does nothing.
        /// </summary>
        public void OnClickCheckBox(ItemAgent data, bool add)
        {
            if (add && !ModelView.SelectedItemVec.Contains(data))
            {
                ModelView.SelectedItemVec.Add(data);
            }
            else if (!add && ModelView.SelectedItemVec.Contains(data))
            {
                ModelView.SelectedItemVec.Remove(data);
            }
        }
        /// <summary>
        /// Entering or leaving multi-choose clears the selection. It swaps which of the edit and
        /// complete buttons is visible, shows the sub-buttons only while active, then posts the new
        /// state on BackPackCheckBoxAction.
        /// </summary>
        private void OnMutilChooseClick(bool show)
        {
            ModelView.SelectedItemVec.Clear();
            _showMutilChoose = show;

            MutilChooseBtn.gameObject.SetActive(!show);
            ChooseCompletBtn.gameObject.SetActive(show);
            ChooseSubBtns.gameObject.SetActive(show);

            Utility.SafePostEvent(EventHelper.BackPackCheckBoxAction, _showMutilChoose, -1);
        }

        /// <summary>
        /// Posts the rarity code and on/off state on CheckBoxRareTypeClick; the all-rarity toggle
        /// uses -1, green 2, blue 3 and purple 4.
        /// </summary>
        private void ShowRare(bool ison, int type = -1)
        {
            Utility.SafePostEvent(ItemRect.CheckBoxRareTypeClick, type, ison, 3);
        }


        private void CheckMutilChoose()
        {
            // Unity's bool conversion is false for a null or destroyed object, so the whole reset
            // is skipped when no multi-choose panel is assigned.
            if (!(bool)MutilChooseObj)
                return;

            // Shows the panel only under EquipTog, turns all rarity filters off and leaves
            // multi-choose mode, in that order.
            MutilChooseObj.gameObject.SetActive(EquipTog.IsOn);
            OnAllRareToggleChange(false);

            OnMutilChooseClick(false);
            if (AllChooseTog != null)
            {
                // Setting isOn to false fires OnAllRareToggleChange only if it was on, which
                // repeats the off reset.
                AllChooseTog.isOn = false;
            }
        }

        private void OnClickEditChooseBtn()
        {
            OnMutilChooseClick(true);
        }

        private void OnClickChooseCompletBtn()
        {
            OnMutilChooseClick(false);
        }


        /// <summary>
        /// Posts the all-rarity change, then copies the state to each colour toggle. Each toggle
        /// whose value changes fires its own handler and posts its own rarity event.
        /// </summary>
        private void OnAllRareToggleChange(bool ison)
        {
            ShowRare(ison, -1);
            if (GreenTog != null)
            {
                GreenTog.isOn = ison;
            }

            if (BlueTog != null)
            {
                BlueTog.isOn = ison;
            }

            if (PurpleTog != null)
            {
                PurpleTog.isOn = ison;
            }
        }

        /// <summary>
        /// Each colour toggle posts its fixed rarity code through ShowRare.
        /// </summary>
        private void OnGreenToggleChange(bool ison)
        {
            ShowRare(ison, 2);
        }

        private void OnBlueToggleChange(bool ison)
        {
            ShowRare(ison, 3);
        }

        private void OnPurpleToggleChange(bool ison)
        {
            ShowRare(ison, 4);
        }
    }
}
