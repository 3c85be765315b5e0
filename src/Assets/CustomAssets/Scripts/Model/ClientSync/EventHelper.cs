/*
 * Static Action fields form a shared hub between the player model and the views: subscribers
 * attach with += and publishers invoke the field, so every publisher and subscriber meets through
 * this one class. The fields are plain public delegates, not C# events, so any code can invoke
 * them or overwrite them with =, which drops every handler added before. Each field is null until
 * something subscribes, and invoking a null delegate throws, so a publisher needs a null check or
 * ?.Invoke. Several groups pair an Init action carrying a whole dictionary with actions carrying
 * single entries.
 */
using System;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Model.Tip;
using Com.Albetro.Cod.Protocol;
using Google.Protobuf;

namespace Assets.CustomAssets.Scripts.Model.ClientSync
{
    /// <summary>
    /// The events through which the player's model tells the views what changed.
    /// </summary>
    public static class EventHelper
    {
        /// <summary>
        /// The begin, finish and speed-up actions share the UnlockingAreaInfo argument type, so one
        /// handler method can serve all three; AreaUnlockedAction passes only an int.
        /// </summary>
        public static Action<int> AreaUnlockedAction;
        public static Action<UnlockingAreaInfo> AreaUnlockingBeginAction;
        public static Action<UnlockingAreaInfo> AreaUnlockingFinishAction;
        public static Action<UnlockingAreaInfo> AreaUnlockingSpeedUpAction;

        /// <summary>
        /// Init actions hand over the full dictionary, keyed by int for ArmyInfo and by long for
        /// ArmyQueue. The later actions pass one queue or nothing, so a handler with no argument
        /// must read the state again itself.
        /// </summary>
        public static Action<Dictionary<int, ArmyInfo>> InitArmyListAction;
        public static Action ArmyDataUpdateAction;
        public static Action<Dictionary<long, ArmyQueue>> InitArmyQueueListAction;
        public static Action<ArmyQueue> ArmyQueueAddedAction;
        public static Action ArmyQueueCanceledAction;
        public static Action<ArmyQueue> ArmyQueueFinishedAction;
        public static Action<ArmyQueue> ArmyQueueSingleFinishedAction;
        public static Action<ArmyQueue> ArmyQueueStatusChangedAction;

        /// <summary>
        /// Hospital actions use the same dictionary and ArmyQueue types as the army ones, so a view
        /// can reuse one handler shape for both.
        /// </summary>
        public static Action<Dictionary<int, ArmyInfo>> InitHospitalListAction;
        public static Action<Dictionary<long, ArmyQueue>> InitHospitalQueueListAction;
        public static Action<long> HospitalChangeQueAction;
        public static Action<ArmyQueue> TreatSoldierAddedAction;
        public static Action<ArmyQueue> TreatSoldierFinishedAction;
        public static Action<ArmyQueue> TreatSoldierSingleFinishedAction;
        public static Action<ArmyQueue> TreatSoldierStatusChangedAction;

        /// <summary>
        /// Most building actions pass one BuildingInfo; the two resource actions pass a long plus a
        /// ResourceType or an int instead.
        /// </summary>
        public static Action<Dictionary<long, BuildingInfo>> InitBuildingListAction;
        public static Action<BuildingInfo> BuildingInfoPushUpdateAction;
        public static Action<BuildingInfo> BuildingBeginBuildAction;
        public static Action<BuildingInfo> BuildingFinishBuildAction;
        public static Action<BuildingInfo> BuildingBeginUpgradeAction;
        public static Action<BuildingInfo> BuildingFinishUpgradeAction;
        public static Action<BuildingInfo> BuildingFinishMoveAction;
        public static Action<BuildingInfo> BuildingSpeedUpAction;
        public static Action<BuildingInfo> BuildingWorkingAction;
        public static Action<BuildingInfo> BuildingWorkingEndAction;
        public static Action<BuildingInfo> BuildingResourceRecAction;
        public static Action<long, ResourceType> BuildingResourceRecFullAction;
        public static Action<long, int> BuildingResourceRecNumAction;
        public static Action<BuildingInfo> DecorationBuildingPlaceAction;
        public static Action<BuildingInfo> DecorationBuildingPickupAction;

        /// <summary>
        /// Update, mixture and breakdown pass OutBuildingInfo, while inset, remove and change pass
        /// BuildingInfo, so handlers differ by action.
        /// </summary>
        public static Action<Dictionary<long, OutBuildingInfo>> InitOutBuildingListAction;
        public static Action<OutBuildingInfo> OutBuildingUpdateAction;
        public static Action<BuildingInfo> OutBuildingInsetAction;
        public static Action<BuildingInfo> OutBuildingRemoveAction;
        public static Action<BuildingInfo> OutBuildingChangeAction;
        public static Action<OutBuildingInfo> OutBuildingMixtureAction;
        public static Action<OutBuildingInfo> OutBuildingBreakdownAction;

        /// <summary>
        /// Removal passes only a long rather than a MarchInfo; OnMarchQueueDelete and
        /// OnQueueInfoChanged pass nothing.
        /// </summary>
        public static Action<MarchInfo> OnMyMarchInfoAdd;
        public static Action<Dictionary<long, MarchInfo>> OnMyMarchListUpdate;
        public static Action<MarchInfo> OnUpdateSimulateMarchInfo;
        public static Action<MarchInfo> OnMyMarchInfoUpdate;
        public static Action<long> OnMyMarchInfoRemove;
        public static Action OnMarchQueueDelete;
        public static Action OnQueueInfoChanged;

        /// <summary>
        /// This ResourceUpdate is a field, distinct from the static class of the same name in
        /// Foundation.Utils; callers reach it as EventHelper.ResourceUpdate.
        /// </summary>
        public static Action<PushResourceType> ResourceUpdate;
        public static Action ResFieldListUpdate;
        public static Action ItemUpdate;
        public static Action<int> ItemNewGet;
        public static Action HeroUpdate;
        public static Action WeaponUpdate;
        public static Action TaskUpdate;
        public static Action TaskActivityUpdate;
        public static Action DailyEventUpdate;
        public static Action CommissionUpdate;
        public static Action CommissionRateUpdate;
        public static Action ShopInfoChanged;
        public static Action ShopRefreshInfoChanged;
        public static Action FirstChargeChange;
        public static Action GuideUpdate;
        public static Action MonsterAttackLevelUpdate;
        public static Action<List<UnlockTipInfo>> UnlockTipAction;

        /// <summary>
        /// These three take no argument, so a handler can tell them apart only by which one it
        /// subscribed to.
        /// </summary>
        public static Action PlayerInfoUpdate;
        public static Action OnPlayerDataUpdate;
        public static Action RefreshPlayerInfo;
        public static Action<RenameCheckResult> NameCheckResult;
        public static Action BindInfoChanged;
        public static Action<ResPlatformBindInfo> ServerPlatformBindInfo;
        public static Action<string, PushPaySuccessResult.Types.PaySuccessStatus> ServerVerifyPush;

        public static Action<int> OnChangeActivityCache;
        /// <summary>
        /// The IMessage is a protobuf message of no fixed concrete type, so a handler must check or
        /// cast it before reading its fields.
        /// </summary>
        public static Action<int, IMessage> OnHandleChangeActivity;

        /// <summary>
        /// In a multicast delegate, a handler that throws stops the handlers after it from running.
        /// </summary>
        public static Action<string> SyncErrorEvent;

        public static Action<bool, int> BackPackCheckBoxAction;

        /// <summary>
        /// Other marches come in batches: they are added as a dictionary keyed by long, removed as
        /// a list of longs, and updated one MarchInfo at a time.
        /// </summary>
        public static Action<Dictionary<long, MarchInfo>> OnOtherMarchAdd;
        public static Action<List<long>> OnOtherMarchRemove;
        public static Action<MarchInfo> OnOtherMarchUpdate;
        /// <summary>
        /// Click and search both pass TilePointData, so one handler type fits both.
        /// </summary>
        public static Action<TilePointData> OnWorldPointClick;
        public static Action<TilePointData> OnWorldSearchData;
        public static Action<int> OnOpenActivity;
        public static Action<ProtoMailInfo> OpenMailTipAction;
    }
}
