/*
 * Defines the synced action that breaks an owned outbuilding down into materials. IsEventValid
 * adds BuildingManager.CheckOutBuildingBreakdown on top of the base check. GetUserAction proposes
 * a one-unit breakdown for the first owned outbuilding whose config yields materials.
 * DirectUpdate, run from UpdateStateWithEvent, credits the materials, performs the breakdown and
 * posts the resulting outbuilding info to listeners.
 */
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Google.Protobuf;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas
{
    public class OutBuildingBreakdownEventData : UserActionSyncEventData
    {
        /// <summary>
        /// Payload to apply; DirectUpdate reads OutBuildingUid and Num from it, so it must be set
        /// before the event is applied.
        /// </summary>
        public Com.Albetro.Cod.Protocol.NotifyOutBuildingBreakdown NotifyOutBuildingBreakdown;

        public OutBuildingBreakdownEventData()
            : base()
        { }

        public override bool IsEventValid(PlayerData playerData)
        {
            if (!base.IsEventValid(playerData))
                return false;

            Com.Albetro.Cod.Protocol.CmdWrapper.Types.ResultCode res = BuildingManager.CheckOutBuildingBreakdown(playerData, NotifyOutBuildingBreakdown);
            if (res != Com.Albetro.Cod.Protocol.CmdWrapper.Types.ResultCode.Success)
                return false;

            return true;
        }

        public override Com.Albetro.Cod.Protocol.CmdWrapper GetUserAction(PlayerData playerData)
        {
            // Returns the command for the first outbuilding, in dictionary order, whose config
            // exists and has a nonzero MaterialGain; returns null when none qualifies.
            foreach (System.Collections.Generic.KeyValuePair<long, Com.Albetro.Cod.Protocol.OutBuildingInfo> pair in playerData.OutBuildingDic)
            {
                UFramework.Outbuildings outbuildings = GdsManager.Instance.GetGds<Assets.CustomAssets.Scripts.Model.Gds.GdsOutbuildings>().GetItemById(pair.Value.ConfigId);
                if (outbuildings == null || outbuildings.MaterialGain == 0)
                    continue;

                // Always proposes breaking down a single unit; the command carries the
                // protobuf-serialized message in CmdData.
                Com.Albetro.Cod.Protocol.NotifyOutBuildingBreakdown action = new Com.Albetro.Cod.Protocol.NotifyOutBuildingBreakdown()
                {
                    OutBuildingUid = pair.Value.UId,
                    Num = 1,
                };
                Com.Albetro.Cod.Protocol.CmdWrapper cmd = new Com.Albetro.Cod.Protocol.CmdWrapper()
                {
                    CmdType = Com.Albetro.Cod.Protocol.CmdWrapper.Types.CmdType.NotifyOutBuildingBreakdown,
                    CmdData = action.ToByteString()
                };
                System.Console.WriteLine(playerData.GetPlayerInfo().Data.PlayerId);
                System.Console.WriteLine(action);
                return cmd;
            }

            return null;
        }

        protected override void DirectUpdate(PlayerData playerData)
        {
            BuildingManager.AddMaterialsByOutBuilding(playerData, NotifyOutBuildingBreakdown.OutBuildingUid, NotifyOutBuildingBreakdown.Num);

            // Captured before the breakdown, because if the breakdown removes the uid from
            // OutBuildingDic this reference is the only copy left to report.
            Com.Albetro.Cod.Protocol.OutBuildingInfo outbuilding = playerData.GetOutBuildingInfoByUid(NotifyOutBuildingBreakdown.OutBuildingUid);

            BuildingManager.OutBuildingBreakdown(playerData, NotifyOutBuildingBreakdown.OutBuildingUid, NotifyOutBuildingBreakdown.Num);
            
            // If the entry is still present, units remain and its live info is posted; otherwise
            // the captured info is posted with Count forced to 0 so listeners see it emptied.
            if (playerData.OutBuildingDic.ContainsKey(NotifyOutBuildingBreakdown.OutBuildingUid))
                FunUtil.SafePostEvent<Com.Albetro.Cod.Protocol.OutBuildingInfo>(EventHelper.OutBuildingBreakdownAction, playerData.OutBuildingDic[NotifyOutBuildingBreakdown.OutBuildingUid]);
            else
            {
                outbuilding.Count = 0;
                FunUtil.SafePostEvent<Com.Albetro.Cod.Protocol.OutBuildingInfo>(EventHelper.OutBuildingBreakdownAction, outbuilding);
            }
        }
    }
}
