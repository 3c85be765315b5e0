/*
 * Swaps the outbuilding mounted in a building slot for another owned one. After the base check,
 * validity is decided by BuildingManager.CheckOutBuildingChange. GetUserAction walks occupied
 * slots and proposes the first owned outbuilding that differs from the slot's current config and
 * is allowed for the building type. DirectUpdate performs the change and posts the updated
 * building.
 */
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Google.Protobuf;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas
{
    public class OutBuildingChangeSyncEventData : UserActionSyncEventData
    {
        /// <summary>
        /// Payload; DirectUpdate reads BuildingId, IndexId, OutBuildingUid and ItemUid from it.
        /// </summary>
        public Com.Albetro.Cod.Protocol.NotifyOutBuildingChange NotifyOutBuildingChange;

        public OutBuildingChangeSyncEventData()
            : base()
        { }

        public override bool IsEventValid(PlayerData playerData)
        {
            if (!base.IsEventValid(playerData))
                return false;

            Com.Albetro.Cod.Protocol.CmdWrapper.Types.ResultCode res = BuildingManager.CheckOutBuildingChange(playerData, NotifyOutBuildingChange);
            if (res != Com.Albetro.Cod.Protocol.CmdWrapper.Types.ResultCode.Success)
                return false;

            return true;
        }

        public override Com.Albetro.Cod.Protocol.CmdWrapper GetUserAction(PlayerData playerData)
        {
            // Without any owned outbuildings there is nothing to swap in, so the scan is skipped
            // and null is returned.
            if (playerData.OutBuildingDic.Count > 0)
            {
                foreach (Com.Albetro.Cod.Protocol.BuildingInfo buildingInfo in playerData.BuildData)
                {
                    if (buildingInfo.OutBuildings.Count > 0)
                    {
                        // OutBuildings maps slot index to the config id mounted there; the key
                        // becomes IndexId and the value is compared against candidate configs.
                        foreach (System.Collections.Generic.KeyValuePair<int, int> pair in buildingInfo.OutBuildings)
                        {
                            UFramework.BuildingBasic buildingBasic = GdsManager.Instance.GetGds<GdsBuildingBasic>().GetItemById(buildingInfo.TypeId);
                            if (buildingBasic == null)
                                continue;
                            
                            foreach (System.Collections.Generic.KeyValuePair<long, Com.Albetro.Cod.Protocol.OutBuildingInfo> pair1 in playerData.OutBuildingDic)
                            {
                                // A candidate must differ from what is mounted and must appear in
                                // the building type's Outbuildings list. Example: if slot 2 holds
                                // config 501 and an owned outbuilding with config 502 is listed
                                // for the type, the message carries BuildingId, IndexId 2 and that
                                // outbuilding's uid.
                                if (pair1.Value.ConfigId != pair.Value && buildingBasic.Outbuildings.Contains(pair1.Value.ConfigId))
                                {
                                    Com.Albetro.Cod.Protocol.NotifyOutBuildingChange action = new Com.Albetro.Cod.Protocol.NotifyOutBuildingChange()
                                    {
                                        BuildingId = buildingInfo.BuildingId,
                                        IndexId = pair.Key,
                                        OutBuildingUid = pair1.Value.UId,
                                    };
                                    Com.Albetro.Cod.Protocol.CmdWrapper cmd = new Com.Albetro.Cod.Protocol.CmdWrapper()
                                    {
                                        CmdType = Com.Albetro.Cod.Protocol.CmdWrapper.Types.CmdType.NotifyOutBuildingChange,
                                        CmdData = action.ToByteString()
                                    };
                                    System.Console.WriteLine(playerData.GetPlayerInfo().Data.PlayerId);
                                    System.Console.WriteLine(action);
                                    return cmd;
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }

        protected override void DirectUpdate(PlayerData playerData)
        {
            // ChangeOutBuilding returns the building's info, which is what listeners of
            // OutBuildingChangeAction receive.
            Com.Albetro.Cod.Protocol.BuildingInfo buildingInfo = BuildingManager.ChangeOutBuilding(playerData, NotifyOutBuildingChange.BuildingId, NotifyOutBuildingChange.IndexId, NotifyOutBuildingChange.OutBuildingUid, NotifyOutBuildingChange.ItemUid);

            FunUtil.SafePostEvent<Com.Albetro.Cod.Protocol.BuildingInfo>(EventHelper.OutBuildingChangeAction, buildingInfo);
        }
    }
}
