using System.Collections.Generic;
using CustomAssets.Scripts.View.Components;

namespace CustomAssets.Scripts.View.Ui.HeroSelect
{
    /// <summary>
    /// What the hero list shows and in which order: the chosen stars and weapon types, heroes
    /// and fragments, and the order code (1 level, 2 star, 3 rare; negative for descending).
    /// </summary>
    public class HeroFilterCondition
    {
        public bool isShowHero = true;
        public bool isShowFragment = true;
        public bool selectAll = true;
        public bool IsDirtySelectAll;
        public List<int> starList = new List<int>();
        public List<WeaponListType> weaponTypeList = new List<WeaponListType>();
        public List<int> orderList = new List<int> { 1 };

        /// <summary>
        /// Chooses every star, 1 to 5, and every weapon type that has a toggle.
        /// </summary>
        public void SelectAll()
        {
            starList = new List<int> { 1, 2, 3, 4, 5 };
            weaponTypeList = new List<WeaponListType> { WeaponListType.Rifle, WeaponListType.Sniper, WeaponListType.MachineGun, WeaponListType.ShotGun };
        }

        public void RemoveAll()
        {
            starList.Clear();
            weaponTypeList.Clear();
        }
    }
}
