using System.Linq;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.Gds;
using UFramework;

namespace Com.Albetro.Cod.Protocol
{
    /// <summary>
    /// A weapon's table row and quality, as the views read them.
    /// </summary>
    public sealed partial class WeaponInfo
    {
        public WeaponBasic getWeaponBasic()
        {
            return GdsManager.Instance.GetGds<GdsWeaponBasic>().GetItemById(WeaponConfigId);
        }

        /// <summary>
        /// The rarity the weapon was made with; its level shows beside it as "+N".
        /// </summary>
        public int getCurrentQuality()
        {
            return InitRare;
        }

        public string GetQualityName()
        {
            return LangUtil.GetString("UI_Weapon_Quality_" + getCurrentQuality());
        }

        public bool IsEquiped()
        {
            return HeroId != 0;
        }

        public int GetCurrentPower()
        {
            return EquipManager.GetCurrentPower(this);
        }

        /// <summary>
        /// Base strength plus the per-level gain times the level.
        /// </summary>
        public int GetCurrentStrength()
        {
            var basic = getWeaponBasic();
            return basic.Strength + basic.StrengthUp * WeaponLevel;
        }

        public int GetCurrentStamia()
        {
            var basic = getWeaponBasic();
            return basic.Stamina + basic.StaminaUp * WeaponLevel;
        }

        /// <summary>
        /// The additive attribute row whose effect a second attribute names, or null.
        /// </summary>
        public WeaponAdditiveAtbList GetCurAdditiveAtbByEffectId(int effectId)
        {
            return GdsManager.Instance.GetGds<GdsWeaponAdditiveAtbList>().GetAllItem().Values
                .FirstOrDefault(row => row.EffectBuffId == effectId);
        }
    }
}
