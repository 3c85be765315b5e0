/*
 * Builds an open-recruit-panel request. When its test on the outside building count holds and no
 * recruit panel info is set, it returns a request for the pool of the first lucky cost config;
 * otherwise it returns null.
 */
using System;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.Gds;
using Com.Albetro.Cod.Protocol;
using Google.Protobuf;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas
{
    public class OpenRecruitPanelSyncEventData : UserActionSyncEventData
    {
        public int PondId;

        public override CmdWrapper GetUserAction(PlayerData playerData)
        {
            if (playerData.OutBuildingDic.Count < 0 && playerData.OpenRecruitPanelInfo == null)
            {
                var costs = GdsManager.Instance.GetGds<GdsLuckyCost>().GetAllItem();
                // The loop returns on its first pass, so only the first config is used, and an
                // empty config list also gives null.
                foreach (var cost in costs)
                {
                    var req = new ReqOpenRecruitPanel()
                    {
                        PondId = cost.Key,
                    };
                    
                    var userAction = new CmdWrapper()
                    {
                        CmdType = CmdWrapper.Types.CmdType.ReqOpenRecruitPanel,
                        CmdData = req.ToByteString(),
                    };
                    Console.WriteLine(playerData.GetPlayerInfo().Data.PlayerId);
                    Console.WriteLine(req);
                    return userAction;
                }
            }

            return null;
        }
    }
}
