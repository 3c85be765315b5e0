/*
 * Lets the player choose the weapon for one hero, the hero held in ModelView.CurrentData. Refresh
 * shows only the gun-type toggles that the hero's list entry allows. It then picks the equipped
 * weapon's type, or the first allowed type, and FillList rebuilds the scroll list of this hero's
 * weapons of that type in the order EquipManager returns them. Cell clicks arrive through the
 * static WeaponCellUI event; they move the highlight and call showPropView. showPropView chooses
 * between one big stat panel and a left/right pair, and decides whether the bottom button equips,
 * replaces or unloads. That button only sends a network request. The screen changes later, when
 * the HeroUpdate event reloads the hero and calls Refresh.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.NetManager;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.ModelView.Weapon;
using CustomAssets.Scripts.View.Components;
using CustomAssets.Scripts.View.Ui.WeaponSelectView;
using UnityEngine;
using UnityEngine.UI;


using Com.Albetro.Cod.Protocol;
using Google.Protobuf.Collections;
using System;

namespace Assets.CustomAssets.Scripts.View.Ui.Weapon
{
    public class WeaponChangeView : Window<WeaponChangeModelView>
    {
        public ScrollRect Scroll;
        public GameObject ScrollContent;
        public Button BackBtn;
        public Text FilterTitleTxt;
        public Button FilterBtn;
        public Text FilterTxt;
        public Button UnloadBtn;
        public Text UnloadTxt;
        /// <summary>
        /// Toggles map to weapon types by position: index 0 is type 2, index 1 is type 3, and so
        /// on. getToggleIdx and getTottleType convert between the two.
        /// </summary>
        public CodToggle[] Toggle_GunTypes;
        
        public GameObject ui_weaponPropViewBig;
        public GameObject ui_weaponPropViewLeft;
        public GameObject ui_weaponPropViewRight;

        public WeaponCellUI CellUI;

        private WeaponPropPartView _weaponPropViewBig;
        private WeaponPropPartView _weaponPropViewRight;
        private WeaponPropPartView _weaponPropViewLeft;
        /// <summary>
        /// The weapon currently on the hero. It is reloaded on each Refresh and is null when the
        /// hero has none.
        /// </summary>
        private WeaponInfo _equipWeaponInfo = null;
        /// <summary>
        /// The highlighted cell. FillList destroys the old cells and resets this before choosing a
        /// new one.
        /// </summary>
        private WeaponCellUI _selectCellUI = null;
        private WeaponListType _curGunType = WeaponListType.None;
        /// <summary>
        /// Set by showPropView when the highlighted cell is the equipped weapon, which turns the
        /// bottom button into an unload button.
        /// </summary>
        private bool _isUnLoadOperator = false;

        protected override void Awake()
        {
            base.Awake();
            _weaponPropViewBig = ui_weaponPropViewBig.GetComponent<WeaponPropPartView>();
            _weaponPropViewLeft = ui_weaponPropViewLeft.GetComponent<WeaponPropPartView>();
            _weaponPropViewRight = ui_weaponPropViewRight.GetComponent<WeaponPropPartView>();
            
            FilterTitleTxt.text = LangUtil.GetString("UI_Hero_Weapon_List");
            FilterTxt.text = "FilterTxt?";
        }

        private void OnEnable()
        {
            // Subscribed here and removed in OnDisable, so a disabled view ignores clicks and hero
            // updates arriving on these static events.
            WeaponCellUI.OnWeaponCellUIClick += OnWeaponCellUIClick;
            EventHelper.HeroUpdate += OnHeroUpdate;
        }

        private void OnDisable()
        {
            WeaponCellUI.OnWeaponCellUIClick -= OnWeaponCellUIClick;
            EventHelper.HeroUpdate -= OnHeroUpdate;
        }

        private void Start()
        {
            BackBtn.onClick.AddListener(OnBackClick);
            UnloadBtn.onClick.AddListener(OnUnloadClick);

            FilterBtn.gameObject.SetActive(false);
            foreach (var toggle in Toggle_GunTypes)
            {
                toggle.AddListener(OnToggleChange);
            }
        }

        void OnBackClick()
        {
            Close(WindowAni.CloseAniNone, null);
        }

        void OnUnloadClick()
        {
            // The result of the request is not applied here; the list and panels update once
            // HeroUpdate fires.
            if(_isUnLoadOperator)
            {
                Assets.CustomAssets.Scripts.Model.NetManager.PlayerNetManager.WeaponUnload(this.ModelView.CurrentData.KeyId);
            
            }
            else
            {
                // Nothing can be equipped without a highlighted cell. That is the case when the
                // current type has no weapons listed.
                if(_selectCellUI == null) return;
                Assets.CustomAssets.Scripts.Model.NetManager.PlayerNetManager.WeaponEquip(this.ModelView.CurrentData.KeyId, _selectCellUI.GetWeaponInfo().WeaponId);
            }
        }

        void OnHeroUpdate()
        {
            // The hero is fetched again by key id so that the view reads the hero as it is stored
            // after the update.
            ModelView.CurrentData = PlayerModel.PlayerData.GetHeroDataByKeyId(this.ModelView.CurrentData.KeyId);
            Refresh();
        }


        protected override void Refresh(object dataChangedInfos = null)
        {
            var hero = ModelView.CurrentData;
            if (hero == null)
            {
                EDebug.Log("Hero is NULL");
                return;
            }

            _equipWeaponInfo = PlayerModel.PlayerData.GetWeaponInfoByLongId(hero.WeaponId);

            // Right after an unload, the list and the highlighted cell are kept. Only the equipped
            // marker is cleared and the panels are switched, so the player stays on the same
            // weapon. showPropView then resets the flag.
            if (_isUnLoadOperator && _equipWeaponInfo == null)
            {
                if (_selectCellUI)
                {
                    _selectCellUI.SetEquiped(false);
                }
                showPropView();

                return;
            }


            var weaponTypes = GdsManager.Instance.GetGds<GdsHeroList>().GetItemById(hero.TypeId).WeaponType;
            // Toggle i stands for weapon type i + 2. For a hero whose WeaponType holds 3 and 5,
            // only the second and fourth toggles stay visible.
            var typeVar = 2;
            foreach (var toggle in Toggle_GunTypes)
            {
                bool isOn = weaponTypes.Contains(typeVar);
                toggle.gameObject.SetActive(isOn);
                typeVar++;
            }

            _curGunType = WeaponListType.None;
            if (_equipWeaponInfo != null)
            {
                int curType = _equipWeaponInfo.getWeaponBasic().WeaponTypeId;
                _curGunType = (WeaponListType)curType;

                _weaponPropViewBig.SetData(_equipWeaponInfo);
                _weaponPropViewLeft.SetData(_equipWeaponInfo);
                
            }
            else
            {
                // With nothing equipped, the first allowed type is shown, which requires
                // WeaponType to have at least one entry.
                _curGunType = (WeaponListType)weaponTypes[0];
            }

            setToggleOn(_curGunType);
            FillList();
        }


        int getToggleIdx(WeaponListType type)
        {
            // Types below 2, such as None, fall back to the first toggle.
            var toggleIdx = (int)type - 2;
            if (toggleIdx < 0) toggleIdx = 0;
            return toggleIdx;
        }

        WeaponListType getTottleType(int idx)
        {
            // The inverse of getToggleIdx: index 0 gives type 2, and index 3 gives type 5.
            var tType = (WeaponListType)(2 + idx);
            return tType;
        }

        void showPropView()
        {
            // isSelf is true when no cell is highlighted, or when the highlighted weapon is the
            // equipped WeaponInfo object, compared by reference.
            var isSelf = _selectCellUI == null || _selectCellUI.GetWeaponInfo() == _equipWeaponInfo;

            // The big panel alone shows the equipped weapon, while the left and right panels
            // together set the equipped weapon against a different highlighted one.
            var showBig = _equipWeaponInfo != null && isSelf;
            ui_weaponPropViewBig.gameObject.SetActive(showBig);

            var showLeftRight = _equipWeaponInfo != null && !isSelf;
            ui_weaponPropViewLeft.gameObject.SetActive(showLeftRight);
            ui_weaponPropViewRight.gameObject.SetActive(showLeftRight);

            // With nothing equipped, the big panel shows the highlighted weapon instead. If
            // nothing is highlighted either, no panel is shown.
            if (_equipWeaponInfo == null)
            {
                //no equipWeapon
                if (_selectCellUI != null)
                {
                    ui_weaponPropViewBig.gameObject.SetActive(true);
                    showBig = true;
                    _weaponPropViewBig.SetData(_selectCellUI.GetWeaponInfo());
                }
            }
            else
            {
                if (_selectCellUI != null)
                {
                    _weaponPropViewRight.SetData(_selectCellUI.GetWeaponInfo());
                }
            }

            // showLeftRight needs isSelf to be false, and that needs a highlighted cell, so
            // _selectCellUI is set here. The left panel receives both the equipped weapon and the
            // highlighted weapon.
            if (showLeftRight)
            {
                _weaponPropViewLeft.SetData(_equipWeaponInfo, _selectCellUI.GetWeaponInfo());
            }

            // The button label defaults to replace. It becomes equip when nothing is equipped and
            // a cell is highlighted. It becomes unload, and sets the flag OnUnloadClick reads,
            // when the highlighted cell is the equipped weapon.
            _isUnLoadOperator = false;
            UnloadTxt.text = LangUtil.GetString("UI_Button_Replace");
            if (showBig && _selectCellUI != null)
            {
                if (_equipWeaponInfo == null)
                {
                    UnloadTxt.text = LangUtil.GetString("UI_Button_Equipe");
                }
                else if(_equipWeaponInfo != null && _selectCellUI.GetWeaponInfo() == _equipWeaponInfo)
                {
                    _isUnLoadOperator = true;
                    UnloadTxt.text = LangUtil.GetString("UI_Button_Unload");
                }
            }
        }

        void FillList()
        {
            _selectCellUI = null;
            int index = 0;

            int gunType = (int)_curGunType;
            // Unity defers Destroy until the end of the frame, so childCount stays the same during
            // this loop and every old cell is removed.
            for (int i = 0; i < Scroll.content.transform.childCount; i++)
            {
                Destroy(Scroll.content.transform.GetChild(i).gameObject);
            }

            WeaponCellUI first = null;

            var list = EquipManager.getPowerSortWeaponInfo(PlayerModel.PlayerData);
            foreach (var weaponInfo in list)
            {
                var basic = weaponInfo.getWeaponBasic();
                if (basic == null || basic.WeaponTypeId != gunType) continue;
                
                // Weapons equipped on other heroes are skipped. The one equipped on this hero
                // stays and becomes the highlighted cell below.
                if (weaponInfo.IsEquiped() && weaponInfo.HeroId != this.ModelView.CurrentData.KeyId) continue;

                var cellUI = CellUI.AddChildAsLastSibling(Scroll.content, null);
                cellUI.SetData(index, weaponInfo);
                if (weaponInfo.IsEquiped())
                {
                    _selectCellUI = cellUI;
                    _selectCellUI.SetSelect(true);
                }
                // index counts only the cells actually added, so it matches each cell's GetIndex
                // and its place in the grid.
                if (index == 0)
                {
                    first = cellUI;
                }
                index++;
            }

            // When no weapon of this type is equipped, the first cell in the sorted list is
            // highlighted.
            if (_selectCellUI == null && first != null)
            {
                _selectCellUI = first;
                _selectCellUI.SetSelect(true);
            }

            int gridHeight = 210;
            // The grid has two cells per row, each row 210 high, plus 10. With 5 cells: (4/2+1) =
            // 3 rows, giving a height of 640. With no cells, index is 0 and -1/2 truncates to 0,
            // giving one row and a height of 220.
            Scroll.content.sizeDelta = new Vector2(0, 10 + gridHeight * ((index - 1) / 2 + 1));

            if (_selectCellUI)
            {
                // Scrolls so that the highlighted cell's row starts at the top. Cell 5 is in row
                // 2, giving an offset of 420. The offset is capped at content height minus
                // viewport height, and set to 0 when everything already fits.
                var dx = gridHeight * (_selectCellUI.GetIndex() / 2);
                var diff = (int)(Scroll.content.rect.height - Scroll.viewport.rect.height);
                if (diff > 0)
                {
                    if (dx > diff)
                    {
                        dx = diff;
                    }
                }
                else
                {
                    dx = 0;
                }

                ScrollContent.transform.localPosition = new Vector3(0, dx, 0);
            }

            showPropView();
        }

        void setToggleOn(WeaponListType type)
        {
            setToggleOn(getToggleIdx(type));
        }

        void setToggleOn(int idx)
        {
            // Every toggle is cleared first, so an index outside the array leaves all toggles off.
            foreach (var toggle in Toggle_GunTypes)
            {
                toggle.IsOn = false;
            }

            if (idx < 0 || idx >= Toggle_GunTypes.Length) return;

            Toggle_GunTypes[idx].IsOn = true;

            EDebug.Log("Toggle isOn:" + idx);
        }

        private void OnToggleChange()
        {
            // The chosen toggle is the first one that is both visible and on. If none is, idx ends
            // at the array length: with 4 toggles it is 4, which maps to type 6.
            var idx = 0;
            foreach (var toggle in Toggle_GunTypes)
            {
                if (toggle.gameObject.activeSelf && toggle.IsOn) break;
                idx++;
            }

            _curGunType = getTottleType(idx);

            EDebug.Log("Tooglechange:" + idx);

            FillList();
        }

        private void OnWeaponCellUIClick(WeaponCellUI cellUI)
        {
            if (cellUI == null)return;
            
            EDebug.Log("cell click");

            // Clicking the already highlighted cell returns early, so the panels are not rebuilt.
            if (_selectCellUI == cellUI)return;
            if (_selectCellUI)
            {
                _selectCellUI.SetSelect(false);
            }
            _selectCellUI = cellUI;
            _selectCellUI.SetSelect(true);

            showPropView();
        }
    }
}
