/*
 * A plain holder that pairs a RewardType with item, weapon and outbuilding data fields; no code
 * here ties Type to which field is set.
 */
using UnityEngine;
using Com.Albetro.Cod.Protocol;

namespace Assets.CustomAssets.Scripts.Model.BackPack
{
    public class ItemAgent
    {
        public RewardType Type; 
        public ProtoItem ItemData;      // 道具物品信息
        public WeaponInfo WeaponData;    // 枪械信息
        public OutBuildingInfo OutBuildingData;     // 外部建筑信息
    }
}
