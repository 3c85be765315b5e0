/*
 * Helpers for weapons, driven by the weapon config tables in GdsManager. One helper turns a lucky
 * value into a fraction of the lucky points an upgrade level allows. Another checks that the
 * player holds all four parts a weapon needs at the rarity that level requires. The rest compute
 * each weapon's power from base and per-level tables indexed by rarity, and return the player's
 * weapons ordered from strongest to weakest. Nothing is stored between calls; every result is read
 * from config and the PlayerData passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UFramework;
using Com.Albetro.Cod.Protocol;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.Manager
{
    public static class EquipManager
    {
        /// <summary>
        /// The lucky pool is 1000 minus the level's SuccessRate. For example, SuccessRate 600
        /// leaves 400, so curLucky 100 gives 0.25.
        /// </summary>
        public static float GetWeaponLuckyRate(int upgradeLevel, int curLucky)
        {
            WeaponUpgrade weaponUpgrade = GdsManager.Instance.GetGds<GdsWeaponUpgrade>().GetItemById(upgradeLevel);
            int totalLucky = 1000 - weaponUpgrade.SuccessRate;
            return (float)curLucky / (float)totalLucky;
        }

        public static bool IsWeaponPartEnough(PlayerData player, int weaponCfgId, int upgradeLevel)
        {
            // All four parts are checked at the one rarity (PartsQuality) set by the target
            // upgrade level, not by the weapon.
            int rareId = GdsManager.Instance.GetGds<GdsWeaponUpgrade>().GetItemById(upgradeLevel).PartsQuality;
            WeaponBasic weaponBasic = GdsManager.Instance.GetGds<GdsWeaponBasic>().GetItemById(weaponCfgId);
            // The checks stop at the first part with no matching info, so true means every one of
            // PartsId1 to PartsId4 was found.
            if (player.GetFirstWeaponPartInfo(weaponBasic.PartsId1, rareId) == null)
                return false;
            if (player.GetFirstWeaponPartInfo(weaponBasic.PartsId2, rareId) == null)
                return false;
            if (player.GetFirstWeaponPartInfo(weaponBasic.PartsId3, rareId) == null)
                return false;
            if (player.GetFirstWeaponPartInfo(weaponBasic.PartsId4, rareId) == null)
                return false;
            return true;
        }

        public static List<WeaponInfo> getPowerSortWeaponInfo(PlayerData player)
        {
            // Sorting a copy leaves the order of player.WeaponInfos unchanged.
            List<WeaponInfo> ptList = new List<WeaponInfo>();
            foreach (var w in player.WeaponInfos)
            {
                ptList.Add(w);
            }
            // List.Sort is not stable, so weapons of equal power may come back in any order.
            ptList.Sort(CompareWeaponPower);
            return ptList;
        }

        /// <summary>
        /// Returning 1 when the first weapon is weaker puts it later, so the sort runs from highest
        /// power to lowest.
        /// </summary>
        static int CompareWeaponPower(WeaponInfo w1, WeaponInfo w2)
        {
            int power1 = GetCurrentPower(w1);
            int power2 = GetCurrentPower(w2);
            if (power1 == power2)
                return 0;
            else if (power1 < power2)
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }

        public static int GetCurrentPower(WeaponInfo wepon)
        {
            // 基本战斗力 */
            var currentPower = 0;
            // 获取武器基础信息 */
            var basic = GdsManager.Instance.GetGds<GdsWeaponBasic>().GetItemById(wepon.WeaponConfigId);
            // A weapon with no config row counts as power 0, so it sorts last.
            if (basic == null)
            {
                return currentPower;
            }

            // 获取武器品质益加成 */
            var rareIndex = wepon.InitRare - 2;
            // InitRare is shifted down by 2 and clamped into the table. For example, InitRare 1
            // gives -1 and uses index 0, and a rarity above the table uses the last entry.
            if (rareIndex < 0)
            {
                rareIndex = 0;
            }
            else if (rareIndex >= basic.WeaponBasePower.Count)
            {
                rareIndex = basic.WeaponBasePower.Count - 1;
            }

            // Power is base plus per-level growth times level. With base 300, growth 20 and level
            // 5, the result is 300 + 20 * 5 = 400.
            currentPower = basic.WeaponBasePower[rareIndex] + basic.UpgratePower[rareIndex] * wepon.WeaponLevel;
            return currentPower;
        }

    }
}
