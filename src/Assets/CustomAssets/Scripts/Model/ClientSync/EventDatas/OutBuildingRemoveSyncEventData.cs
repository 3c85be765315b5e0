/*
 * Takes an outbuilding out of a building slot. Validity combines the base check with
 * BuildingManager.CheckOutBuildingRemove. GetUserAction proposes removing from the first occupied
 * slot it finds. DirectUpdate calls RemoveOutBuilding and posts the resulting building info.
 */
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Google.Protobuf;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas
{
    public class OutBuildingRemoveSyncEventData : UserActionSyncEventData
    {
        /// <summary>
        /// Payload; DirectUpdate reads BuildingId, IndexId and ItemUid from it.
        /// </summary>
        public Com.Albetro.Cod.Protocol.NotifyOutBuildingRemove NotifyOutBuildingRemove;

        public OutBuildingRemoveSyncEventData()
            : base()
        { }

        public override bool IsEventValid(PlayerData playerData)
        {
            if (!base.IsEventValid(playerData))
                return false;

            Com.Albetro.Cod.Protocol.CmdWrapper.Types.ResultCode res = BuildingManager.CheckOutBuildingRemove(playerData, NotifyOutBuildingRemove);
            if (res != Com.Albetro.Cod.Protocol.CmdWrapper.Types.ResultCode.Success)
                return false;

            return true;
        }

        public override Com.Albetro.Cod.Protocol.CmdWrapper GetUserAction(PlayerData playerData)
        {
            foreach (Com.Albetro.Cod.Protocol.BuildingInfo buildingInfo in playerData.BuildData)
            {
                // Only buildings with at least one mounted outbuilding are considered; the others
                // are passed over.
                if (buildingInfo.OutBuildings.Count > 0)
                {
                    // Returns on the first slot of the first qualifying building, in map order, so
                    // one call proposes a single removal.
                    foreach (System.Collections.Generic.KeyValuePair<int, int> pair in buildingInfo.OutBuildings)
                    {
                        // The type config is fetched only as a gate: a building whose type is
                        // unknown yields no command, but nothing from the config goes into the
                        // message.
                        UFramework.BuildingBasic buildingBasic = GdsManager.Instance.GetGds<GdsBuildingBasic>().GetItemById(buildingInfo.TypeId);
                        if (buildingBasic == null)
                            continue;

                        // The slot key becomes IndexId; neither the mounted config id nor an
                        // ItemUid is set in the message.
                        Com.Albetro.Cod.Protocol.NotifyOutBuildingRemove action = new Com.Albetro.Cod.Protocol.NotifyOutBuildingRemove()
                        {
                            BuildingId = buildingInfo.BuildingId,
                            IndexId = pair.Key,
                        };
                        Com.Albetro.Cod.Protocol.CmdWrapper cmd = new Com.Albetro.Cod.Protocol.CmdWrapper()
                        {
                            CmdType = Com.Albetro.Cod.Protocol.CmdWrapper.Types.CmdType.NotifyOutBuildingRemove,
                            CmdData = action.ToByteString()
                        };
                        System.Console.WriteLine(playerData.GetPlayerInfo().Data.PlayerId);
                        System.Console.WriteLine(action);
                        return cmd;
                    }
                }
            }

            return null;
        }

        protected override void DirectUpdate(PlayerData playerData)
        {
            // RemoveOutBuilding returns the affected building, which is posted with
            // OutBuildingRemoveAction.
            Com.Albetro.Cod.Protocol.BuildingInfo buildingInfo = BuildingManager.RemoveOutBuilding(playerData, NotifyOutBuildingRemove.BuildingId, NotifyOutBuildingRemove.IndexId, NotifyOutBuildingRemove.ItemUid);
            
            FunUtil.SafePostEvent<Com.Albetro.Cod.Protocol.BuildingInfo>(EventHelper.OutBuildingRemoveAction, buildingInfo);
        }
    }
}
