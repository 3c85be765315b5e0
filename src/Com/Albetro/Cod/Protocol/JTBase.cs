/*
 * Defines the numeric enums used by the protocol messages in this namespace, covering map points,
 * resources, mail, marches, queues, rankings, rename checks, rewards, shop items, speed-ups,
 * tasks, tilesets and weapons. Each member carries an OriginalName attribute with its name in the
 * protobuf schema, and Google.Protobuf uses that name when converting to and from text, such as
 * JSON. The integer values are what travels on the wire, so existing numbers must not change. The
 * same resource can have different numbers in different enums.
 */
using System;
using Com.Albetro.Cod.Protocol;

namespace Com.Albetro.Cod.Protocol
{
    #region == Enum ==

    /// <summary>
    /// Kinds of point on the world map. The resource numbers here differ from ResourceType: oil is
    /// 2 here but 3 there, steel 3 against 2, can 4 against 1 and tombarthite 6 against 4.
    /// Converting between the two needs an explicit mapping, not a cast.
    /// </summary>
    public enum WorldPointType
    {
        /// <summary>
        /// Zero is the value an unset field of this type reads as, so a point with no type set
        /// shows as PointtypeNone.
        /// </summary>
        [global::Google.Protobuf.Reflection.OriginalName("pointtype_none")] PointtypeNone = 0,
        [global::Google.Protobuf.Reflection.OriginalName("pointtype_user")] PointtypeUser = 1,
        [global::Google.Protobuf.Reflection.OriginalName("pointtype_resource_oil")] PointtypeResourceOil = 2,
        [global::Google.Protobuf.Reflection.OriginalName("pointtype_resource_steel")] PointtypeResourceSteel = 3,
        [global::Google.Protobuf.Reflection.OriginalName("pointtype_resource_can")] PointtypeResourceCan = 4,
        [global::Google.Protobuf.Reflection.OriginalName("pointtype_monster")] PointtypeMonster = 5,
        /// <summary>
        /// Monster at 5 sits between the resource kinds, so resources are not one contiguous range
        /// here.
        /// </summary>
        [global::Google.Protobuf.Reflection.OriginalName("pointtype_resource_tombarthite")] PointtypeResourceTombarthite = 6
    }
    
    /// <summary>
    /// Resource kinds with gaps: 5, 10, 16, 20, 25 to 30 and 34 are not defined, so stepping
    /// through the values by adding one reaches numbers that are not members.
    /// </summary>
    public enum ResourceType {
        [global::Google.Protobuf.Reflection.OriginalName("NONE")] None = 0,
        [global::Google.Protobuf.Reflection.OriginalName("CAN")] Can = 1,
        [global::Google.Protobuf.Reflection.OriginalName("STEEL")] Steel = 2,
        [global::Google.Protobuf.Reflection.OriginalName("OIL")] Oil = 3,
        [global::Google.Protobuf.Reflection.OriginalName("TOMBARTHITE")] Tombarthite = 4,
        /// <summary>
        /// Each protected kind is its base kind plus 5: Can 1 gives ProtectCan 6, Steel 2 gives 7,
        /// Oil 3 gives 8 and Tombarthite 4 gives 9.
        /// </summary>
        [global::Google.Protobuf.Reflection.OriginalName("PROTECT_CAN")] ProtectCan = 6,
        [global::Google.Protobuf.Reflection.OriginalName("PROTECT_STEEL")] ProtectSteel = 7,
        [global::Google.Protobuf.Reflection.OriginalName("PROTECT_OIL")] ProtectOil = 8,
        [global::Google.Protobuf.Reflection.OriginalName("PROTECT_TOMBARTHITE")] ProtectTombarthite = 9,
        [global::Google.Protobuf.Reflection.OriginalName("EXP")] Exp = 11,
        [global::Google.Protobuf.Reflection.OriginalName("POINT")] Point = 12,
        [global::Google.Protobuf.Reflection.OriginalName("CURRENCY")] Currency = 13,
        [global::Google.Protobuf.Reflection.OriginalName("DIAMOND")] Diamond = 14,
        [global::Google.Protobuf.Reflection.OriginalName("POPULATION")] Population = 15,
        [global::Google.Protobuf.Reflection.OriginalName("EXPLOIT")] Exploit = 17,
        [global::Google.Protobuf.Reflection.OriginalName("GOLD")] Gold = 18,
        [global::Google.Protobuf.Reflection.OriginalName("MATERIAL")] Material = 19,
        /// <summary>
        /// These four capacity kinds are their base kind plus 20: Can 1 gives CanMax 21, up to
        /// Tombarthite 4 giving TombarthiteMax 24.
        /// </summary>
        [global::Google.Protobuf.Reflection.OriginalName("CAN_MAX")] CanMax = 21,
        [global::Google.Protobuf.Reflection.OriginalName("STEEL_MAX")] SteelMax = 22,
        [global::Google.Protobuf.Reflection.OriginalName("OIL_MAX")] OilMax = 23,
        [global::Google.Protobuf.Reflection.OriginalName("TOMBARTHITE_MAX")] TombarthiteMax = 24,
        /// <summary>
        /// The offset does not carry over to the other capacities. Gold 18 pairs with GoldMax 31,
        /// Point 12 with PointMax 32 and Population 15 with PopulationMax 33, so these pairs need
        /// an explicit lookup.
        /// </summary>
        [global::Google.Protobuf.Reflection.OriginalName("GOLD_MAX")] GoldMax = 31,
        [global::Google.Protobuf.Reflection.OriginalName("POINT_MAX")] PointMax = 32,
        [global::Google.Protobuf.Reflection.OriginalName("POPULATION_MAX")] PopulationMax = 33,
        [global::Google.Protobuf.Reflection.OriginalName("WOUNDED_SOLDIER_MAX")] WoundedSoldierMax = 35
    }

    /// <summary>
    /// Mail categories. Info is zero, so a mail whose type field is unset cannot be told apart from
    /// an Info mail.
    /// </summary>
    public enum MailType
    {
        [global::Google.Protobuf.Reflection.OriginalName("INFO")] Info = 0,
        [global::Google.Protobuf.Reflection.OriginalName("SYSTEM")] System = 1,
        [global::Google.Protobuf.Reflection.OriginalName("BATTLE_PLAYER")] BattlePlayer = 2,
        [global::Google.Protobuf.Reflection.OriginalName("BATTLE_MONSTER")] BattleMonster = 3,
        [global::Google.Protobuf.Reflection.OriginalName("SCOUT")] Scout = 4,
        [global::Google.Protobuf.Reflection.OriginalName("COLLECT_RESOURCE")] CollectResource = 5
    }

    /// <summary>
    /// Target or purpose of a march. Zero is the placeholder Nouse rather than a real action.
    /// </summary>
    public enum MarchAction
    {
        [global::Google.Protobuf.Reflection.OriginalName("MarchAction_Nouse")] Nouse = 0,
        [global::Google.Protobuf.Reflection.OriginalName("MarchAction_Player")] Player = 1,
        [global::Google.Protobuf.Reflection.OriginalName("MarchAction_Monster")] Monster = 2,
        [global::Google.Protobuf.Reflection.OriginalName("MarchAction_ResourceField")] ResourceField = 3,
        [global::Google.Protobuf.Reflection.OriginalName("MarchAction_Collect")] Collect = 4,
        [global::Google.Protobuf.Reflection.OriginalName("MarchAction_Station")] Station = 5,
        [global::Google.Protobuf.Reflection.OriginalName("MarchAction_Scout")] Scout = 6
    }

    /// <summary>
    /// States of a march. There is no placeholder member, so the default value 0 reads as GoOut.
    /// </summary>
    public enum MarchState
    {
        [global::Google.Protobuf.Reflection.OriginalName("MarchState_GoOut")] GoOut = 0,
        [global::Google.Protobuf.Reflection.OriginalName("MarchState_Battle")] Battle = 1,
        [global::Google.Protobuf.Reflection.OriginalName("MarchState_GoBack")] GoBack = 2,
        [global::Google.Protobuf.Reflection.OriginalName("MarchState_Collect")] Collect = 3,
        [global::Google.Protobuf.Reflection.OriginalName("MarchState_Station")] Station = 4
    }

    public enum PushResourceType
    {
        [global::Google.Protobuf.Reflection.OriginalName("PushResourceType_Common")] Common = 0,
        [global::Google.Protobuf.Reflection.OriginalName("PushResourceType_BuildingRec")] BuildingRec = 1
    }

    /// <summary>
    /// Status of a queue. Unknow at zero is the default, kept apart from Idle and Busy.
    /// </summary>
    public enum QueueStatus
    {
        [global::Google.Protobuf.Reflection.OriginalName("Unknow")] Unknow = 0,
        [global::Google.Protobuf.Reflection.OriginalName("Idle")] Idle = 1,
        [global::Google.Protobuf.Reflection.OriginalName("Busy")] Busy = 2
    }

    /// <summary>
    /// Queue kinds. March is zero, so an unset queue type reads as March.
    /// </summary>
    public enum QueueType
    {
        [global::Google.Protobuf.Reflection.OriginalName("March")] March = 0,
        [global::Google.Protobuf.Reflection.OriginalName("Build")] Build = 1,
        [global::Google.Protobuf.Reflection.OriginalName("ArmsBuild")] ArmsBuild = 2,
        [global::Google.Protobuf.Reflection.OriginalName("Collect")] Collect = 3,
        [global::Google.Protobuf.Reflection.OriginalName("Station")] Station = 4,
        [global::Google.Protobuf.Reflection.OriginalName("CureSolider")] CureSolider = 5
    }

    /// <summary>
    /// Ranking kinds. Zero is RankingNoUser rather than a real ranking.
    /// </summary>
    public enum RankingType
    {
        [global::Google.Protobuf.Reflection.OriginalName("Ranking_NoUser")] RankingNoUser = 0,
        [global::Google.Protobuf.Reflection.OriginalName("Ranking_TotalForce")] RankingTotalForce = 1,
        [global::Google.Protobuf.Reflection.OriginalName("Ranking_TopThreeHeroForce")] RankingTopThreeHeroForce = 2
    }

    /// <summary>
    /// Result of a rename check. NameOk is zero, so an unset result reads as success, and every
    /// other member is a reason for rejection.
    /// </summary>
    public enum RenameCheckResult
    {
        [global::Google.Protobuf.Reflection.OriginalName("NAME_OK")] NameOk = 0,
        [global::Google.Protobuf.Reflection.OriginalName("NAME_REPEATED")] NameRepeated = 1,
        [global::Google.Protobuf.Reflection.OriginalName("NAME_ILLEGAL")] NameIllegal = 2,
        [global::Google.Protobuf.Reflection.OriginalName("NAME_ERROR_SIZE")] NameErrorSize = 3,
        [global::Google.Protobuf.Reflection.OriginalName("NAME_SAME_CURRENT")] NameSameCurrent = 4
    }

    /// <summary>
    /// Status of a resource field. Normal is the zero default.
    /// </summary>
    public enum ResourceFieldStatus
    {
        [global::Google.Protobuf.Reflection.OriginalName("ResourceFieldStatus_Normal")] Normal = 0,
        [global::Google.Protobuf.Reflection.OriginalName("ResourceFieldStatus_Battle")] Battle = 1,
        [global::Google.Protobuf.Reflection.OriginalName("ResourceFieldStatus_Station")] Station = 2,
        [global::Google.Protobuf.Reflection.OriginalName("ResourceFieldStatus_Collect")] Collect = 3
    }

    /// <summary>
    /// Reward categories. Resource is zero, so an unset reward type reads as Resource.
    /// </summary>
    public enum RewardType
    {
        [global::Google.Protobuf.Reflection.OriginalName("Resource")] Resource = 0,
        [global::Google.Protobuf.Reflection.OriginalName("Item")] Item = 1,
        [global::Google.Protobuf.Reflection.OriginalName("Hero")] Hero = 2,
        [global::Google.Protobuf.Reflection.OriginalName("Weapon")] Weapon = 3,
        [global::Google.Protobuf.Reflection.OriginalName("OutBuilding")] OutBuilding = 4
    }

    /// <summary>
    /// Shop item categories. They share the numbers 0 to 3 with the first four RewardType members
    /// but are a separate type, so moving between them needs a cast or a mapping.
    /// </summary>
    public enum ShopItemType
    {
        [global::Google.Protobuf.Reflection.OriginalName("ShopItemType_Resource")] Resource = 0,
        [global::Google.Protobuf.Reflection.OriginalName("ShopItemType_Item")] Item = 1,
        [global::Google.Protobuf.Reflection.OriginalName("ShopItemType_Hero")] Hero = 2,
        [global::Google.Protobuf.Reflection.OriginalName("ShopItemType_Weapon")] Weapon = 3
    }

    /// <summary>
    /// Scope of a speed-up item. Nouse at zero is the placeholder, and All at 1 sits beside the
    /// specific kinds 2 to 7.
    /// </summary>
    public enum SpeedItemType
    {
        [global::Google.Protobuf.Reflection.OriginalName("SpeedItemType_Nouse")] Nouse = 0,
        [global::Google.Protobuf.Reflection.OriginalName("SpeedItemType_All")] All = 1,
        [global::Google.Protobuf.Reflection.OriginalName("SpeedItemType_Building")] Building = 2,
        [global::Google.Protobuf.Reflection.OriginalName("SpeedItemType_Army")] Army = 3,
        [global::Google.Protobuf.Reflection.OriginalName("SpeedItemType_Wounded")] Wounded = 4,
        [global::Google.Protobuf.Reflection.OriginalName("SpeedItemType_Scientific")] Scientific = 5,
        [global::Google.Protobuf.Reflection.OriginalName("SpeedItemType_March")] March = 6,
        [global::Google.Protobuf.Reflection.OriginalName("SpeedItemType_Station")] Station = 7
    }

    /// <summary>
    /// Task period kinds. NoUse at zero is the placeholder.
    /// </summary>
    public enum TaskActivityType
    {
        [global::Google.Protobuf.Reflection.OriginalName("TaskActivityType_NoUse")] NoUse = 0,
        [global::Google.Protobuf.Reflection.OriginalName("TaskActivityType_Daily")] Daily = 1,
        [global::Google.Protobuf.Reflection.OriginalName("TaskActivityType_Weekly")] Weekly = 2
    }

    /// <summary>
    /// Only 0 and 2 are defined, so the value 1 is not a member.
    /// </summary>
    public enum TilesetFirstGid
    {
        [global::Google.Protobuf.Reflection.OriginalName("TilesetGid_Null")] TilesetGidNull = 0,
        [global::Google.Protobuf.Reflection.OriginalName("TilesetGid_Blue")] TilesetGidBlue = 2
    }

    /// <summary>
    /// Weapon slot categories. Nouse at zero is the placeholder.
    /// </summary>
    public enum WeaponCategory
    {
        [global::Google.Protobuf.Reflection.OriginalName("WeaponCategory_Nouse")] Nouse = 0,
        [global::Google.Protobuf.Reflection.OriginalName("WeaponCategory_Primary")] Primary = 1,
        [global::Google.Protobuf.Reflection.OriginalName("WeaponCategory_Secondary")] Secondary = 2
    }
    
    #endregion
}
