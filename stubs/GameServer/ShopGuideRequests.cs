// Part of the game server stand-in: its answers for the shop, the guide and gift money.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using Com.Albetro.Cod.Protocol;
using static Com.Albetro.Cod.Protocol.CmdWrapper.Types;
using Google.Protobuf.Collections;

namespace GameServer
{
    public class ShopGuideRequests
    {
        /// <summary>
        /// The guide state of a player who has finished the guide: no group after it.
        /// </summary>
        public const int GuideDone = 99;

        private readonly Server _server;
        private int _refreshNum;
        private GiftMoneyActivity _giftMoney;
        private readonly HashSet<NetworkStream> _loggingIn = new HashSet<NetworkStream>();

        public ShopGuideRequests(Server server)
        {
            _server = server;
            _server.Follow((stream, request) =>
            {
                var loggedIn = false;
                lock (_loggingIn)
                {
                    if (request.CmdType == CmdType.ReqLogin)
                    {
                        _loggingIn.Add(stream);
                    }
                    else
                    {
                        loggedIn = _loggingIn.Remove(stream);
                    }
                }
                if (loggedIn)
                {
                    // The client's next message shows that it has taken the login's player, whose guide
                    // state and shop come next.
                    Server.Send(stream, CmdType.PushGuideInfo, new PushGuideInfo { GuideId = GuideId });
                    Server.Send(stream, CmdType.PushShopInfo, new PushShopInfo { ShopItems = { ShopItems() } });
                    Server.Send(stream, CmdType.PushShopRefreshInfo, new PushShopRefreshInfo { RefreshNum = _refreshNum });
                }
                if (request.CmdType == CmdType.NotifyGuideInfo)
                {
                    GuideId = NotifyGuideInfo.Parser.ParseFrom(request.CmdData).GuideId;
                }
                else if (request.CmdType == CmdType.ReqShopRefresh)
                {
                    Server.Send(stream, CmdType.PushShopRefreshInfo, new PushShopRefreshInfo { RefreshNum = _refreshNum });
                }
            });
            _server.Answer(CmdType.ReqShopRefresh, request =>
            {
                _refreshNum++;
                return new ResShopRefresh { ShopItems = { ShopItems() } };
            });
            _server.Answer(CmdType.ReqGiftMoneyActivity, request => new ResGiftMoneyActivity { Activities = GiftMoney() });
            _server.Answer(CmdType.ReqGmactivitySign, request => Sign(ReqGMActivitySign.Parser.ParseFrom(request.CmdData)));
            _server.Answer(CmdType.ReqGmactivityVote, request => new ResGMActivityVote { State = GiftMoney().State });
            _server.Answer(CmdType.ReqGmactivityModify, request => new ResGMActivityModify { State = GiftMoney().State });
        }

        /// <summary>
        /// The last guide group that the player has finished (0: a new player), which the server
        /// pushes after a login and the client's notify sets.
        /// </summary>
        public int GuideId { get; set; } = GuideDone;

        // Each row of the shop table is a place in the shop, holding the goods row of the same order.
        private static MapField<int, ProtoShopItem> ShopItems()
        {
            var places = Server.Table<UFramework.Shop_ARRAY>("Shop").Items;
            var goods = Server.Table<UFramework.ShopItem_ARRAY>("ShopItem").Items;
            var items = new MapField<int, ProtoShopItem>();
            for (var i = 0; i < places.Count; i++)
            {
                items[places[i].Id] = new ProtoShopItem
                {
                    Position = places[i].Id,
                    Type = ShopItemType.Item,
                    ConfigId = goods[i % goods.Count].Id,
                    Num = 1,
                    CostType = ResourceType.Gold,
                    CostCount = 100
                };
            }
            return items;
        }

        // The team's gift money activity, open for signing in since now: the player, who manages it,
        // and a teammate, each signed in by the short name.
        private GiftMoneyActivity GiftMoney()
        {
            if (_giftMoney == null)
            {
                _giftMoney = new GiftMoneyActivity
                {
                    Static = new GiftMoneyActivityStatic { Aid = 1, VoteCountLimit = 5, ContinueTimes = { 30, 60, 90 } },
                    StartTime = (ulong)DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                    State = 1
                };
                _giftMoney.Menbers.Add(new GiftMoneyActivityMember
                {
                    Static = new GiftMoneyActivityMemberStatic { MemberId = 1, Abbreviation = "CMD", Name = _server.Player.Data.NickName, IsManager = true },
                    PlayerId = (ulong)_server.Player.Data.PlayerId
                });
                _giftMoney.Menbers.Add(new GiftMoneyActivityMember
                {
                    Static = new GiftMoneyActivityMemberStatic { MemberId = 2, Abbreviation = "ALLY", Name = "Ally" }
                });
            }
            return _giftMoney;
        }

        // Error 2 is a short name that no member has.
        private ResGMActivitySign Sign(ReqGMActivitySign request)
        {
            var member = GiftMoney().Menbers.FirstOrDefault(m => m.Static.Abbreviation == request.Phone);
            if (member == null)
            {
                return new ResGMActivitySign { State = _giftMoney.State, ErrorCode = 2, Aid = request.Aid };
            }
            member.SignState = 1;
            return new ResGMActivitySign { State = _giftMoney.State, Aid = request.Aid, PlayerId = member.PlayerId, MemberId = member.Static.MemberId };
        }
    }
}
