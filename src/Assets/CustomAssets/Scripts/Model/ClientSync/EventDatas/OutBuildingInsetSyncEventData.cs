/*
 * Places an owned outbuilding into an empty, unlocked slot of a building. After the base check,
 * validity is decided by BuildingManager.CheckOutBuildingInset. GetUserAction searches the
 * buildings for the first such slot that has a compatible outbuilding. DirectUpdate calls
 * InsetOutBuilding and posts the updated building info.
 */
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Google.Protobuf;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas
{
    public class OutBuildingInsetSyncEventData : UserActionSyncEventData
    {
        /// <summary>
        /// Payload; DirectUpdate reads BuildingId, IndexId and OutBuildingUid from it.
        /// </summary>
        public Com.Albetro.Cod.Protocol.NotifyOutBuildingInset NotifyOutBuildingInset;

        public OutBuildingInsetSyncEventData()
            : base()
        { }

        public override bool IsEventValid(PlayerData playerData)
        {
            if (!base.IsEventValid(playerData))
                return false;

            Com.Albetro.Cod.Protocol.CmdWrapper.Types.ResultCode res = BuildingManager.CheckOutBuildingInset(playerData, NotifyOutBuildingInset);
            if (res != Com.Albetro.Cod.Protocol.CmdWrapper.Types.ResultCode.Success)
                return false;

            return true;
        }

        public override Com.Albetro.Cod.Protocol.CmdWrapper GetUserAction(PlayerData playerData)
        {
            // With no owned outbuildings nothing can be inset, so null is returned without
            // scanning buildings.
            if (playerData.OutBuildingDic.Count > 0)
            {
                foreach (Com.Albetro.Cod.Protocol.BuildingInfo buildingInfo in playerData.BuildData)
                {
                    UFramework.BuildingBasic buildingBasic = GdsManager.Instance.GetGds<GdsBuildingBasic>().GetItemById(buildingInfo.TypeId);
                    if (buildingBasic == null)
                        continue;

                    // UnlockLevel[i] gates slot i + 1, so slot indices are 1-based. Example: with
                    // UnlockLevel [5, 10] and building level 7, slot 1 is unlocked and slot 2 is
                    // skipped until level 10.
                    for (int i = 0; i < buildingBasic.UnlockLevel.Count; i++)
                    {
                        if (buildingInfo.Level >= buildingBasic.UnlockLevel[i])
                        {
                            // A slot counts as empty when the building has no mounted outbuildings
                            // or when its index is absent from the map; occupied slots are
                            // skipped.
                            if (buildingInfo.OutBuildings.Count <= 0 || !buildingInfo.OutBuildings.ContainsKey(i + 1))
                            {
                                foreach (System.Collections.Generic.KeyValuePair<long, Com.Albetro.Cod.Protocol.OutBuildingInfo> pair in playerData.OutBuildingDic)
                                {
                                    // The first owned outbuilding whose config appears in the
                                    // type's Outbuildings list is used; if none fits, the search
                                    // moves on to the next slot and building.
                                    if (buildingBasic.Outbuildings.Contains(pair.Value.ConfigId))
                                    {
                                        Com.Albetro.Cod.Protocol.NotifyOutBuildingInset action = new Com.Albetro.Cod.Protocol.NotifyOutBuildingInset()
                                        {
                                            BuildingId = buildingInfo.BuildingId,
                                            IndexId = i + 1,
                                            OutBuildingUid = pair.Value.UId,
                                        };
                                        Com.Albetro.Cod.Protocol.CmdWrapper cmd = new Com.Albetro.Cod.Protocol.CmdWrapper()
                                        {
                                            CmdType = Com.Albetro.Cod.Protocol.CmdWrapper.Types.CmdType.NotifyOutBuildingInset,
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
            }

            return null;
        }

        protected override void DirectUpdate(PlayerData playerData)
        {
            // InsetOutBuilding returns the affected building, which is posted with
            // OutBuildingInsetAction.
            Com.Albetro.Cod.Protocol.BuildingInfo buildingInfo = BuildingManager.InsetOutBuilding(playerData, NotifyOutBuildingInset.BuildingId, NotifyOutBuildingInset.IndexId, NotifyOutBuildingInset.OutBuildingUid);

            FunUtil.SafePostEvent<Com.Albetro.Cod.Protocol.BuildingInfo>(EventHelper.OutBuildingInsetAction, buildingInfo);
        }
    }
}
