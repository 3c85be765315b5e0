using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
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
    }
}
