// Part of the game server stand-in: its answers for marches, marks and moving the city.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.World;
using Com.Albetro.Cod.Protocol;
using Google.Protobuf;
using static Com.Albetro.Cod.Protocol.CmdWrapper.Types;

namespace GameServer
{
    /// <summary>
    /// The player's marches move with time: out for the march time of the distance, then a fight
    /// for the battle time or gathering for the field's load, back for the march time, and home,
    /// where the report mail comes. Each change of state is pushed to the client that started the
    /// march. Marks are kept in the player, and a moved city stands at its new coordinate.
    /// </summary>
    public class MarchRequests
    {
        private readonly Server _server;
        private readonly Dictionary<long, Moving> _marches = new Dictionary<long, Moving>();
        private readonly Timer _timer;
        private long _nextMailId = 100;

        private class Moving
        {
            public MarchInfo March;
            // The point that the march heads for, as the world showed it at the start.
            public WorldPoint Target;
            public NetworkStream Stream;
            // When the state ends, in server milliseconds.
            public long StateEnd;
            public long Gathered;
            public bool Arrived;
        }

        public MarchRequests(Server server)
        {
            _server = server;
            _server.Follow(MarchPush);
            _server.Answer(CmdType.ReqMarchCollectBack, request =>
            {
                CollectBack(ReqMarchCollectBack.Parser.ParseFrom(request.CmdData).MarchId);
                return new ResTileCoordDel();
            });
            _server.Answer(CmdType.ReqTileCoordMark, request =>
            {
                var mark = ReqTileCoordMark.Parser.ParseFrom(request.CmdData).Coord;
                mark.PositionId = _server.Player.CollectionMarkList.Select(m => m.PositionId).DefaultIfEmpty().Max() + 1;
                _server.Player.CollectionMarkList.Add(mark);
                return new ReqTileCoordMark { Coord = mark };
            });
            _server.Answer(CmdType.ReqTileCoordChange, request =>
            {
                var mark = ReqTileCoordChange.Parser.ParseFrom(request.CmdData).Coord;
                var kept = _server.Player.CollectionMarkList;
                var index = kept.ToList().FindIndex(m => m.PositionId == mark.PositionId);
                if (index >= 0)
                {
                    kept[index] = mark;
                }
                return new ReqTileCoordChange { Coord = mark };
            });
            _server.Answer(CmdType.ReqTileCoordDel, request =>
            {
                var mark = ReqTileCoordDel.Parser.ParseFrom(request.CmdData).Coord;
                var kept = _server.Player.CollectionMarkList.FirstOrDefault(m => m.PositionId == mark.PositionId);
                if (kept != null)
                {
                    _server.Player.CollectionMarkList.Remove(kept);
                }
                return new ResTileCoordDel();
            });
            _server.Answer(CmdType.ReqMoveCity, request =>
            {
                _server.Player.Data.Coord = ReqMoveCity.Parser.ParseFrom(request.CmdData).Position;
                return new ResMoveCity();
            });
            // The game measures a march on the world map laid out from its origin, which the map's
            // scene sets; a server has no scene.
            if (WorldMapHelper.OriginTransform == null)
            {
                WorldMapHelper.OriginTransform = new UnityEngine.GameObject("WorldMapOrigin").transform;
            }
            _timer = new Timer(state => Move(), null, 100, 100);
        }

        private static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        /// <summary>
        /// A started march goes out; a recall or a speed-up changes a moving one; a moved city's
        /// cost is taken (cost type 1: one of the item, 2: gold).
        /// </summary>
        private void MarchPush(NetworkStream stream, CmdWrapper request)
        {
            switch (request.CmdType)
            {
                case CmdType.ReqMarchStart:
                    var start = ReqMarchStart.Parser.ParseFrom(request.CmdData);
                    var march = new MarchInfo
                    {
                        MarchId = start.SimulateMarchId,
                        SimulateMarchId = start.SimulateMarchId,
                        From = start.From,
                        To = start.To,
                        ActiveId = _server.Player.Data.PlayerId,
                        ActiveName = _server.Player.Data.NickName,
                        MarchAction = start.MarchAction,
                        MarchState = MarchState.GoOut,
                        TotalTime = CODUtil.GetMarchTimeByPoint(new TilePoint(start.To), new TilePoint(start.From))
                    };
                    var point = _server.WorldPoints().Concat(WorldRequests.Points(_server)).FirstOrDefault(p => p.Coord.Equals(start.To)) ?? new WorldPoint { Coord = start.To };
                    march.PassiveId = point.HostUUID;
                    lock (_marches)
                    {
                        _marches[march.MarchId] = new Moving { March = march, Target = point, Stream = stream, StateEnd = Now() + march.TotalTime };
                    }
                    Server.Send(stream, CmdType.PushMyMarchInfo, new PushMyMarchInfo { MarchInfo = march });
                    break;
                case CmdType.NotifyRecallWorldMarch:
                    var recall = NotifyRecallWorldMarch.Parser.ParseFrom(request.CmdData);
                    lock (_marches)
                    {
                        Moving recalled;
                        if (_marches.TryGetValue(recall.MarchQueueId, out recalled) && recalled.March.MarchState == MarchState.GoOut)
                        {
                            // The way back is as long as the way out so far.
                            var gone = recalled.March.TotalTime - (recalled.StateEnd - Now());
                            GoBack(recalled, recalled.March.TotalTime - gone);
                            TakeItem(stream, _server.Player.Items.FirstOrDefault(i => i.ItemId == recall.ItemConfigId));
                        }
                    }
                    break;
                case CmdType.NotifySpeedQueue:
                    var speedup = NotifySpeedQueue.Parser.ParseFrom(request.CmdData);
                    lock (_marches)
                    {
                        Moving sped;
                        if (speedup.QueueType != (int)QueueType.March || !_marches.TryGetValue(speedup.QueueId, out sped)
                            || (sped.March.MarchState != MarchState.GoOut && sped.March.MarchState != MarchState.GoBack))
                        {
                            return;
                        }
                        // Each item takes its seconds in the item table off the time left.
                        var item = _server.Player.Items.FirstOrDefault(i => i.Id == speedup.ItemId);
                        if (item == null)
                        {
                            return;
                        }
                        var seconds = Server.Table<UFramework.Item_ARRAY>("Item").Items.First(i => i.Id == item.ItemId).Param3 * speedup.Num;
                        var left = Math.Max(0, sped.StateEnd - Now() - seconds * 1000L);
                        sped.StateEnd = Now() + left;
                        sped.March.PassTime = sped.March.TotalTime - left;
                        sped.March.UseSpeedItemCount += speedup.Num;
                        Server.Send(sped.Stream, CmdType.PushMyMarchInfo, new PushMyMarchInfo { MarchInfo = sped.March });
                        TakeItem(stream, item);
                    }
                    break;
                case CmdType.ReqMoveCity:
                    var move = ReqMoveCity.Parser.ParseFrom(request.CmdData);
                    if (move.CostType == 1)
                    {
                        TakeItem(stream, _server.Player.Items.FirstOrDefault(i => i.Id == move.CostValue));
                    }
                    else
                    {
                        var gold = _server.Resource(ResourceType.Gold);
                        gold.Count -= move.CostValue;
                        Server.Send(stream, CmdType.PushResource, new PushResource { Resource = { gold } });
                    }
                    break;
            }
        }

        private static void TakeItem(NetworkStream stream, ProtoItem item)
        {
            if (item == null)
            {
                return;
            }
            item.Count--;
            Server.Send(stream, CmdType.PushUserItems, new PushUserItems { Items = { item } });
        }

        /// <summary>
        /// A gathering march comes back early with what it has gathered so far.
        /// </summary>
        private void CollectBack(long marchId)
        {
            lock (_marches)
            {
                Moving gathering;
                if (!_marches.TryGetValue(marchId, out gathering) || gathering.March.MarchState != MarchState.Collect)
                {
                    return;
                }
                var collect = gathering.March.MarchCollect;
                var gatheredFor = collect.MaxValue / collect.OutputSpeed * 1000 - (gathering.StateEnd - Now());
                gathering.Gathered = Math.Min(collect.MaxValue, (long)(gatheredFor / 1000 * collect.OutputSpeed));
                GoBack(gathering, 0);
            }
        }

        // Turns the march for home, the way back taking the march time less what has passed; a
        // field that it gathered is free again, less what it gathered.
        private static void GoBack(Moving moving, long passTime)
        {
            var march = moving.March;
            if (march.MarchState == MarchState.Collect)
            {
                moving.Target.HostUUID = 0;
                moving.Target.ResourceField.RemainNum -= (int)moving.Gathered;
                Send(moving, CmdType.PushViewportUpdate, new PushViewportUpdate { Point = { moving.Target } });
            }
            march.MarchState = MarchState.GoBack;
            var from = march.From;
            march.From = march.To;
            march.To = from;
            march.PassTime = passTime;
            moving.StateEnd = Now() + march.TotalTime - passTime;
            Send(moving, CmdType.PushMyMarchInfo, new PushMyMarchInfo { MarchInfo = march });
        }

        private static void Send(Moving moving, CmdType cmdType, IMessage msg)
        {
            try
            {
                Server.Send(moving.Stream, cmdType, msg);
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
                // The client has gone.
            }
        }

        /// <summary>
        /// Ends each state whose time is up: an arrival fights a monster or a city for the battle
        /// time, gathers a field for its load, or scouts and turns back; a fight or a full load
        /// turns back; a march home is done.
        /// </summary>
        private void Move()
        {
            lock (_marches)
            {
                foreach (var moving in _marches.Values.Where(m => m.StateEnd <= Now()).ToList())
                {
                    var march = moving.March;
                    switch (march.MarchState)
                    {
                        case MarchState.GoOut:
                            Arrive(moving);
                            break;
                        case MarchState.Battle:
                            GoBack(moving, 0);
                            break;
                        case MarchState.Collect:
                            moving.Gathered = march.MarchCollect.MaxValue;
                            GoBack(moving, 0);
                            break;
                        case MarchState.GoBack:
                            _marches.Remove(march.MarchId);
                            Home(moving);
                            break;
                    }
                }
            }
        }

        private void Arrive(Moving moving)
        {
            var march = moving.March;
            march.PassTime = march.TotalTime;
            moving.Arrived = true;
            var point = moving.Target;
            if (march.MarchAction == MarchAction.Collect && point.ResourceField != null)
            {
                // The field's whole harvest is gathered in a minute, up to what it holds.
                var field = Server.Table<UFramework.ResourceField_ARRAY>("ResourceField").Items.First(f => f.Id == point.ResourceField.CfgId);
                march.MarchState = MarchState.Collect;
                march.MarchCollect = new MarchCollect
                {
                    ResType = (ResourceType)field.ResourceType,
                    MaxValue = Math.Min(field.Harvest, point.ResourceField.RemainNum),
                    OutputSpeed = field.Harvest / 60f
                };
                moving.StateEnd = Now() + (long)(march.MarchCollect.MaxValue / march.MarchCollect.OutputSpeed * 1000);
                // The player holds the field while the march gathers there.
                point.HostUUID = _server.Player.Data.PlayerId;
                Send(moving, CmdType.PushViewportUpdate, new PushViewportUpdate { Point = { point } });
            }
            else if (march.MarchAction == MarchAction.Scout)
            {
                GoBack(moving, 0);
                return;
            }
            else
            {
                march.MarchState = MarchState.Battle;
                moving.StateEnd = Now() + MarchSyncManager.BattleTime * 1000L;
            }
            Send(moving, CmdType.PushMyMarchInfo, new PushMyMarchInfo { MarchInfo = march });
        }

        /// <summary>
        /// Home: a gathering march adds its load to the player's resources; a fight with a monster
        /// gives the monster's drops. The report comes as a mail; a march recalled on its way out
        /// has none.
        /// </summary>
        private void Home(Moving moving)
        {
            if (!moving.Arrived)
            {
                return;
            }
            var march = moving.March;
            var target = march.From;
            var point = moving.Target;
            var mail = new ProtoMailInfo { Id = Interlocked.Increment(ref _nextMailId), CreateTime = Now() };
            switch (march.MarchAction)
            {
                case MarchAction.Collect when march.MarchCollect != null:
                    var resource = _server.Resource(march.MarchCollect.ResType);
                    resource.Count += moving.Gathered;
                    Send(moving, CmdType.PushResource, new PushResource { Resource = { resource } });
                    mail.MailType = MailType.CollectResource;
                    mail.Content = new CollectReport
                    {
                        TileCoordinate = target,
                        ConfigId = point.ResourceField.CfgId,
                        Rewards = { new RewardInfo { RewardType = RewardType.Resource, Id = (int)resource.Type, Value = (int)moving.Gathered } }
                    }.ToByteString();
                    break;
                case MarchAction.Monster:
                    mail.MailType = MailType.BattleMonster;
                    mail.Content = MonsterReport(target, point.MonsterMsg == null ? 0 : point.MonsterMsg.CfgId, moving).ToByteString();
                    break;
                case MarchAction.Scout:
                    mail.MailType = MailType.Scout;
                    mail.Content = new ScoutReport
                    {
                        TileCoordinate = target,
                        IsSuccess = true,
                        PlayerName = point.PlayerMsg == null ? string.Empty : point.PlayerMsg.NickName,
                        ScoutInfo = new ScoutReport.Types.ScoutInfo()
                    }.ToByteString();
                    break;
                default:
                    return;
            }
            _server.Player.MailInfo.Add(mail);
            Send(moving, CmdType.PushMailInfo, new PushMailInfo { MailInfo = { mail } });
        }

        /// <summary>
        /// The fight is the kept battle (its replay is ReqPvpReplay's): its outcome and the
        /// attacker's losses are those of the kept report, as the battle logic computed them.
        /// A win gives one of each item that the monster's set shows as its drop.
        /// </summary>
        private MonsterReport MonsterReport(TileCoordinate target, int cfgId, Moving moving)
        {
            var fight = JsonParser.Default.Parse<FightReport>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "report.json")));
            var troops = fight.AttPlayer.SelectMany(p => p.TroopInfo).ToList();
            var report = new MonsterReport
            {
                BattleId = fight.BattleId,
                BattleResult = fight.AttPlayer.Any(p => p.IsWin),
                ConfigId = cfgId,
                TileCoordinate = target,
                PlayerLoss = new MonsterReport.Types.LossInfo
                {
                    Dead = troops.Sum(t => t.Dead),
                    Involved = troops.Sum(t => t.Invovled),
                    Survive = troops.Sum(t => t.Survive)
                }
            };
            var monster = Server.Table<UFramework.EnemyField_ARRAY>("EnemyField").Items.FirstOrDefault(e => e.Id == cfgId);
            if (!report.BattleResult || monster == null)
            {
                return report;
            }
            var set = Server.Table<UFramework.EnemySet_ARRAY>("EnemySet").Items.First(s => s.Id == monster.EnemySet);
            foreach (var itemId in set.DropShow.Split(';').Select(int.Parse))
            {
                report.Loot.Add(new RewardInfo { RewardType = RewardType.Item, Id = itemId, Value = 1 });
                var item = _server.Player.Items.FirstOrDefault(i => i.ItemId == itemId);
                if (item == null)
                {
                    item = new ProtoItem { Id = _server.Player.Items.Select(i => i.Id).DefaultIfEmpty().Max() + 1, ItemId = itemId };
                    _server.Player.Items.Add(item);
                }
                item.Count++;
                Send(moving, CmdType.PushUserItems, new PushUserItems { Items = { item } });
            }
            return report;
        }
    }
}
