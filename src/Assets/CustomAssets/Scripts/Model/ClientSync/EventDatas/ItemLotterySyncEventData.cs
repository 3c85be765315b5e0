/*
 * Builds an item lottery request when recruit panel info is present: it walks every lucky cost
 * config and returns a request for the first pool the player can pay for at least once, or null.
 */
using System;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.Gds;
using Com.Albetro.Cod.Protocol;
using Google.Protobuf;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas
{
    public class ItemLotterySyncEventData : UserActionSyncEventData
    {
        public int LotteryPoolId;
        public int Times;

        public override CmdWrapper GetUserAction(PlayerData playerData)
        {
            if (playerData.OpenRecruitPanelInfo != null)
            {
                var costs = GdsManager.Instance.GetGds<GdsLuckyCost>().GetAllItem();
                foreach (var cost in costs)
                {
                    var req = new ReqItemLottery()
                    {
                        LotteryPoolId = cost.Key,
                    };
                    long value = 0;
                    // Only recharge currency is read; any other cost type leaves value at 0.
                    switch ((MoneyType) cost.Value.CostType)
                    {
                        case MoneyType.RechargeCurrency:
                            value = playerData.RechargeCurrency;
                            break;
                    }

                    // The higher price is checked first: with 500 currency, CostValue 100 and
                    // CostValue10 900, Times becomes 1, and with 900 or more it becomes 2.
                    if (value >= cost.Value.CostValue10)
                    {
                        req.Times = 2;
                    }
                    else if (value >= cost.Value.CostValue)
                    {
                        req.Times = 1;
                    }

                    // Times stays 0 when neither price is met, and the loop goes on to the next
                    // pool.
                    if (req.Times > 0)
                    {
                        var userAction = new CmdWrapper()
                        {
                            CmdType = CmdWrapper.Types.CmdType.ReqItemLottery,
                            CmdData = req.ToByteString(),
                        };
                        Console.WriteLine(playerData.GetPlayerInfo().Data.PlayerId);
                        Console.WriteLine(req);
                        return userAction;
                    }
                }
            }
            
            return null;
        }
    }
}
