/*
 * Crafts outbuildings by spending materials. After the base check,
 * BuildingManager.CheckOutBuildingMixture decides validity. GetUserAction proposes crafting as
 * many copies of an already owned outbuilding config as the player's material stock pays for.
 * DirectUpdate adds the copies, deducts the materials and posts the outbuilding info.
 */
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Google.Protobuf;
using System;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas
{
    public class OutBuildingMixtureSyncEventData : UserActionSyncEventData
    {
        /// <summary>
        /// Payload; DirectUpdate reads OutBuildingCfgId and Num from it.
        /// </summary>
        public Com.Albetro.Cod.Protocol.NotifyOutBuildingMixture NotifyOutBuildingMixture;

        public OutBuildingMixtureSyncEventData()
            : base()
        { }

        public override bool IsEventValid(PlayerData playerData)
        {
            if (!base.IsEventValid(playerData))
                return false;

            Com.Albetro.Cod.Protocol.CmdWrapper.Types.ResultCode res = BuildingManager.CheckOutBuildingMixture(playerData, NotifyOutBuildingMixture);
            if (res != Com.Albetro.Cod.Protocol.CmdWrapper.Types.ResultCode.Success)
                return false;

            return true;
        }

        public override Com.Albetro.Cod.Protocol.CmdWrapper GetUserAction(PlayerData playerData)
        {
            foreach (System.Collections.Generic.KeyValuePair<long, Com.Albetro.Cod.Protocol.OutBuildingInfo> pair in playerData.OutBuildingDic)
            {
                UFramework.Outbuildings outbuildings = GdsManager.Instance.GetGds<Assets.CustomAssets.Scripts.Model.Gds.GdsOutbuildings>().GetItemById(pair.Value.ConfigId);
                // Configs that are missing or cost no material are skipped, which also keeps the
                // division below off a zero divisor.
                if (outbuildings == null || outbuildings.MaterialCost == 0)
                    continue;

                // This is the total Material reported by GetAllResourceByResourceType; the first
                // config this total covers at least once is chosen.
                long num = playerData.GetAllResourceByResourceType(Com.Albetro.Cod.Protocol.ResourceType.Material);
                if (num >= outbuildings.MaterialCost)
                {
                    // The cast applies to num before the division, and integer division floors:
                    // 250 material at a cost of 100 gives 2.
                    int mixtureNum = (int)num / outbuildings.MaterialCost;
                    Com.Albetro.Cod.Protocol.NotifyOutBuildingMixture action = new Com.Albetro.Cod.Protocol.NotifyOutBuildingMixture()
                    {
                        OutBuildingCfgId = pair.Value.ConfigId,
                        Num = mixtureNum,
                    };
                    Com.Albetro.Cod.Protocol.CmdWrapper cmd = new Com.Albetro.Cod.Protocol.CmdWrapper()
                    {
                        CmdType = Com.Albetro.Cod.Protocol.CmdWrapper.Types.CmdType.NotifyOutBuildingMixture,
                        CmdData = action.ToByteString()
                    };
                    System.Console.WriteLine(playerData.GetPlayerInfo().Data.PlayerId);
                    System.Console.WriteLine(action);
                    return cmd;
                }
            }

            return null;
        }

        protected override void DirectUpdate(PlayerData playerData)
        {
            // Crafting runs before materials are subtracted, and the outbuilding is looked up only
            // after both calls, so the posted info is read once both updates are done.
            BuildingManager.OutBuildingMixture(playerData, NotifyOutBuildingMixture.OutBuildingCfgId , NotifyOutBuildingMixture.Num);

            BuildingManager.SubMaterialsByOutBuilding(playerData, NotifyOutBuildingMixture.OutBuildingCfgId, NotifyOutBuildingMixture.Num);

            Com.Albetro.Cod.Protocol.OutBuildingInfo outbuilding = playerData.GetOutBuildingInfoByCfgId(NotifyOutBuildingMixture.OutBuildingCfgId);
            FunUtil.SafePostEvent<Com.Albetro.Cod.Protocol.OutBuildingInfo>(EventHelper.OutBuildingMixtureAction, outbuilding);
        }
    }
}
