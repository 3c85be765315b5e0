// Part of the game server stand-in: its answers for weapons and the draw.
using System;
using System.Linq;
using Com.Albetro.Cod.Protocol;
using static Com.Albetro.Cod.Protocol.CmdWrapper.Types;

namespace GameServer
{
    public class WeaponRequests
    {
        private readonly Server _server;

        // The free draw comes back an hour after the server started.
        private readonly int _nextFreeTime = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 3600;

        public WeaponRequests(Server server)
        {
            _server = server;
            // A pool offers the item that its draws give (Server's lottery reply: the player's first item).
            _server.Answer(CmdType.ReqOpenRecruitPanel, request => new ResOpenRecruitPanel
            {
                Rewards = { new RewardInfo { RewardType = RewardType.Item, Id = _server.Player.Items[0].ItemId, Value = 1 } },
                IsHasFreeTime = 1,
                NextFreeTime = _nextFreeTime
            });
            _server.Follow((stream, request) =>
            {
                if (request.CmdType == CmdType.ReqItemLottery)
                {
                    Lottery(stream, ReqItemLottery.Parser.ParseFrom(request.CmdData));
                }
                if (request.CmdType == CmdType.ReqWeaponUp)
                {
                    var up = ReqWeaponUp.Parser.ParseFrom(request.CmdData);
                    Carry(up.HeroId, up.WeaponId);
                }
                if (request.CmdType == CmdType.ReqWeaponDown)
                {
                    Carry(ReqWeaponDown.Parser.ParseFrom(request.CmdData).HeroId, 0);
                }
            });
        }

        /// <summary>
        /// The weapons keep the hero that Server's answer to an equip or unload gave them.
        /// </summary>
        private void Carry(long heroId, long weaponId)
        {
            foreach (var weapon in _server.Player.WeaponInfos)
            {
                weapon.HeroId = weapon.WeaponId == weaponId ? heroId : weapon.HeroId == heroId ? 0 : weapon.HeroId;
            }
        }

        /// <summary>
        /// The draw takes the pool's price in diamonds (times 2 is the ten draw) and adds what it
        /// gave to the player's first stack; both come back as pushes.
        /// </summary>
        private void Lottery(System.Net.Sockets.NetworkStream stream, ReqItemLottery request)
        {
            var cost = Server.Table<UFramework.LuckyCost_ARRAY>("LuckyCost").Items.First(c => c.Id == request.LotteryPoolId);
            var diamond = _server.Resource(ResourceType.Diamond);
            var stack = _server.Player.Items[0];
            diamond.Count -= request.Times == 2 ? cost.CostValue10 : cost.CostValue;
            stack.Count += request.Times == 2 ? 10 : 1;
            Server.Send(stream, CmdType.PushResource, new PushResource { Resource = { diamond } });
            Server.Send(stream, CmdType.PushUserItems, new PushUserItems { Items = { stack } });
        }
    }
}
