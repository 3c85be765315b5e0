// Stands in for the game server: the ticket and game server in one, answering the client's requests on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Com.Albetro.Cod.Protocol;
using static Com.Albetro.Cod.Protocol.CmdWrapper.Types;
using Google.Protobuf;

namespace GameServer
{
    /// <summary>
    /// Speaks the client's wire format: each message a CmdWrapper preceded by its length as a
    /// varint. A request (a ReqX or NotifyX with a number other than 0) gets a reply with the same
    /// number: ResX built from the request and the player file where the client reads it, else an
    /// empty ResX. A notify with number 0 gets no reply. Any other command type is answered with
    /// UnknownCmdTypeException, and a request that the server can't meet with ServerRuntimeException.
    /// The world's requests also get pushes (see WorldPush).
    /// </summary>
    public class Server
    {
        private readonly TcpListener _listener;
        private readonly ResPlayerInfo _player;
        private readonly string _battleFile;
        private readonly string _reportFile;
        private readonly List<NetworkStream> _clients = new List<NetworkStream>();
        private readonly Dictionary<long, ArmyQueue> _armyQueues = new Dictionary<long, ArmyQueue>();
        private readonly Dictionary<long, BuildingInfo> _upgrades = new Dictionary<long, BuildingInfo>();
        private long _nextQueueId = 1;
        private bool _reportMailMade;
        private readonly Dictionary<CmdType, Func<CmdWrapper, IMessage>> _answers = new Dictionary<CmdType, Func<CmdWrapper, IMessage>>();
        private readonly List<Action<NetworkStream, CmdWrapper>> _followers = new List<Action<NetworkStream, CmdWrapper>>();

        public Server(int port, string playerFile)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _player = JsonParser.Default.Parse<ResPlayerInfo>(File.ReadAllText(playerFile));
            _battleFile = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(playerFile)), "battle.json");
            _reportFile = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(playerFile)), "report.json");
            new HeroRequests(this);
            new WorldRequests(this);
            new MailRequests(this);
            new CommanderRequests(this);
            new HeroGrowthRequests(this);
            new WeaponRequests(this);
            new MarchRequests(this);
            ShopGuide = new ShopGuideRequests(this);
        }

        /// <summary>
        /// The server's copy of the player, which the answers change.
        /// </summary>
        public ResPlayerInfo Player
        {
            get { return _player; }
        }

        /// <summary>
        /// The answers for the shop, the guide and gift money, with the player's guide state.
        /// </summary>
        public ShopGuideRequests ShopGuide { get; private set; }

        /// <summary>
        /// The player's hero with that key.
        /// </summary>
        public ProtoHero Hero(long keyId)
        {
            return _player.Heros.First(hero => hero.KeyId == keyId);
        }

        /// <summary>
        /// The player's stock of a resource, which a change and its push share.
        /// </summary>
        public ResourceMsg Resource(ResourceType type)
        {
            return _player.Data.Resources.First(resource => resource.Type == type);
        }

        /// <summary>
        /// The milliseconds that num speed-up items from the player's stack with that id take off a timer: each its
        /// seconds in the item table.
        /// </summary>
        public long SpeedUpTime(long itemUid, int num)
        {
            var itemId = _player.Items.First(i => i.Id == itemUid).ItemId;
            return Table<UFramework.Item_ARRAY>("Item").Items.First(i => i.Id == itemId).Param3 * 1000L * num;
        }

        /// <summary>
        /// The reply's message for a request of that type.
        /// </summary>
        public void Answer(CmdType request, Func<CmdWrapper, IMessage> reply)
        {
            _answers[request] = reply;
        }

        /// <summary>
        /// Runs after each message from a client has been answered, to send the pushes that it causes.
        /// </summary>
        public void Follow(Action<NetworkStream, CmdWrapper> pushes)
        {
            _followers.Add(pushes);
        }

        public static void Send(NetworkStream stream, CmdType cmdType, IMessage msg)
        {
            Send(stream, new CmdWrapper { CmdType = cmdType, CmdData = msg.ToByteString() });
        }

        /// <summary>
        /// A table's rows as the game ships them.
        /// </summary>
        public static T Table<T>(string name) where T : IMessage<T>, new()
        {
            return JsonParser.Default.Parse<T>(UnityEngine.Resources.Load<UnityEngine.TextAsset>("Gds/" + name).text);
        }

        public int Port
        {
            get { return ((IPEndPoint)_listener.LocalEndpoint).Port; }
        }

        public void Start()
        {
            _listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener.Stop();
            lock (_clients)
            {
                foreach (var client in _clients)
                {
                    client.Close();
                }
            }
        }

        /// <summary>
        /// Sends a push, number 0, to every connected client.
        /// </summary>
        public void Push(CmdType cmdType, IMessage msg)
        {
            lock (_clients)
            {
                foreach (var client in _clients)
                {
                    Send(client, new CmdWrapper { CmdType = cmdType, CmdData = msg.ToByteString() });
                }
            }
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    var client = _listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
                // Stopped.
            }
        }

        private void Serve(TcpClient client)
        {
            var stream = client.GetStream();
            lock (_clients)
            {
                _clients.Add(stream);
            }
            try
            {
                while (true)
                {
                    var request = CmdWrapper.Parser.ParseDelimitedFrom(stream);
                    Received?.Invoke(request);
                    if (request.CmdNumber != 0)
                    {
                        Send(stream, Reply(request));
                    }
                    WorldPush(stream, request);
                    ArmsQueueNotify(request);
                    BuildingPush(stream, request);
                    OutBuildingPush(stream, request);
                    _followers.ForEach(follow => follow(stream, request));
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidProtocolBufferException)
            {
                // The client has gone.
            }
            finally
            {
                lock (_clients)
                {
                    _clients.Remove(stream);
                }
                client.Close();
            }
        }

        private static void Send(NetworkStream stream, CmdWrapper cmd)
        {
            lock (stream)
            {
                cmd.WriteDelimitedTo(stream);
            }
        }

        private CmdWrapper Reply(CmdWrapper request)
        {
            var name = request.CmdType.ToString();
            var reply = new CmdWrapper { CmdType = request.CmdType, CmdNumber = request.CmdNumber };
            if (!name.StartsWith("Req") && !name.StartsWith("Notify"))
            {
                reply.ResultCode = ResultCode.UnknownCmdTypeException;
                return reply;
            }
            CmdType resType;
            if (name.StartsWith("Req") && Enum.TryParse("Res" + name.Substring(3), out resType))
            {
                reply.CmdType = resType;
            }
            try
            {
                reply.CmdData = ReplyData(request);
            }
            catch (Exception e)
            {
                Console.WriteLine(request.CmdType + " refused: " + e.Message);
                reply.ResultCode = ResultCode.ServerRuntimeException;
            }
            return reply;
        }

        private ByteString ReplyData(CmdWrapper request)
        {
            Func<CmdWrapper, IMessage> answer;
            if (_answers.TryGetValue(request.CmdType, out answer))
            {
                return answer(request).ToByteString();
            }
            switch (request.CmdType)
            {
                case CmdType.ReqHeartBeat:
                    return new ResHeartBeat { Id = ReqHeartBeat.Parser.ParseFrom(request.CmdData).Id }.ToByteString();
                case CmdType.ReqGetLoginServerInfo:
                    return new ResGetLoginServerInfo { ServerId = 1, ServerHost = IPAddress.Loopback.ToString(), ServerPort = Port }.ToByteString();
                case CmdType.ReqLogin:
                    // The player file holds no training queues.
                    _armyQueues.Clear();
                    // What the buildings hold is what they hold at the login's time.
                    var loginTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                    foreach (var building in _player.BuildingList.Where(b => b.BuildingResource != null))
                    {
                        building.BuildingResource.ResourceUpdateTime = loginTime;
                    }
                    return new ResLogin
                    {
                        PlayerId = _player.Data.PlayerId,
                        PlayerName = _player.Data.NickName,
                        Time = loginTime,
                        PlayerInfo = _player,
                        UpdateStatus = ResLogin.Types.UpdateStatus.Normal
                    }.ToByteString();
                case CmdType.ReqPlayerInfo:
                    return _player.ToByteString();
                case CmdType.ReqPvpReplay:
                    // The one battle kept beside the player file, whatever id is asked for: the player's heroes against a defender.
                    return JsonParser.Default.Parse<ReqBattleInfo>(File.ReadAllText(_battleFile)).ToByteString();
                case CmdType.ReqItemLottery:
                    return LotteryReply(ReqItemLottery.Parser.ParseFrom(request.CmdData));
                case CmdType.ReqWeaponUp:
                    return WeaponUpReply(ReqWeaponUp.Parser.ParseFrom(request.CmdData));
                case CmdType.ReqWeaponDown:
                    return WeaponDownReply(ReqWeaponDown.Parser.ParseFrom(request.CmdData));
                case CmdType.ReqTrainArms:
                    return TrainArmsReply(ReqTrainArms.Parser.ParseFrom(request.CmdData));
                default:
                    return ByteString.Empty;
            }
        }

        /// <summary>
        /// The world's answers come as pushes: the points in a requested viewport, and the player's mails newer than
        /// the client's newest (the first sync adds the report mail of the kept battle to them); the marches' are
        /// MarchRequests'.
        /// </summary>
        private void WorldPush(NetworkStream stream, CmdWrapper request)
        {
            switch (request.CmdType)
            {
                case CmdType.NotifyViewport:
                    var viewport = NotifyViewport.Parser.ParseFrom(request.CmdData);
                    var add = new PushViewportAdd();
                    add.Point.AddRange(WorldPoints().Where(point =>
                        Math.Abs(point.Coord.X - viewport.Coord.X) <= viewport.Width / 2 &&
                        Math.Abs(point.Coord.Z - viewport.Coord.Z) <= viewport.High / 2));
                    Send(stream, new CmdWrapper { CmdType = CmdType.PushViewportAdd, CmdData = add.ToByteString() });
                    break;
                case CmdType.NotifySynchronousMail:
                    if (!_reportMailMade)
                    {
                        _reportMailMade = true;
                        _player.MailInfo.Add(new ProtoMailInfo
                        {
                            Id = 1,
                            CreateTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                            MailType = MailType.BattlePlayer,
                            Content = JsonParser.Default.Parse<FightReport>(File.ReadAllText(_reportFile)).ToByteString()
                        });
                    }
                    var newer = new PushMailInfo();
                    newer.MailInfo.AddRange(_player.MailInfo.Where(m => m.Id > NotifySynchronousMail.Parser.ParseFrom(request.CmdData).MailId));
                    if (newer.MailInfo.Count > 0)
                    {
                        Send(stream, new CmdWrapper { CmdType = CmdType.PushMailInfo, CmdData = newer.ToByteString() });
                    }
                    break;
            }
        }

        /// <summary>
        /// The player's city at its coordinate, with a monster camp and a resource field beside it.
        /// </summary>
        public IEnumerable<WorldPoint> WorldPoints()
        {
            var home = _player.Data.Coord;
            yield return new WorldPoint
            {
                UUID = 1,
                Coord = home,
                Type = WorldPointType.PointtypeUser,
                HostUUID = _player.Data.PlayerId,
                PlayerMsg = new PlayerMsg { NickName = _player.Data.NickName, CastleLevel = 1 }
            };
            yield return new WorldPoint
            {
                UUID = 2,
                Coord = new TileCoordinate { X = home.X + 4, Z = home.Z + 2 },
                Type = WorldPointType.PointtypeMonster,
                MonsterMsg = new MonsterMsg { CfgId = 1 }
            };
            yield return new WorldPoint
            {
                UUID = 3,
                Coord = new TileCoordinate { X = home.X - 4, Z = home.Z + 2 },
                Type = WorldPointType.PointtypeResourceSteel,
                ResourceField = new ResourceFieldMsg { CfgId = 1, RemainNum = 1000 }
            };
        }

        /// <summary>
        /// Each message from a client, requests and notifies alike, as it arrives (on the
        /// client's thread).
        /// </summary>
        public event Action<CmdWrapper> Received;

        // One draw gives the first item of the player file, a ten draw (times 2) ten of them.
        private ByteString LotteryReply(ReqItemLottery request)
        {
            var reply = new ResItemLottery();
            for (var i = 0; i < (request.Times == 2 ? 10 : 1); i++)
            {
                reply.LotteryInfo.Add(new RewardInfo { RewardType = RewardType.Item, Id = _player.Items[0].ItemId, Value = 1 });
            }
            return reply.ToByteString();
        }

        private ByteString WeaponUpReply(ReqWeaponUp request)
        {
            var reply = new ResWeaponUp { UpWeaponId = request.WeaponId };
            foreach (var hero in _player.Heros)
            {
                if (hero.KeyId == request.HeroId)
                {
                    reply.DownWeaponId = hero.WeaponId;
                    hero.WeaponId = request.WeaponId;
                    reply.HeroInfo = hero;
                }
            }
            return reply.ToByteString();
        }

        private ByteString WeaponDownReply(ReqWeaponDown request)
        {
            var reply = new ResWeaponDown();
            foreach (var hero in _player.Heros)
            {
                if (hero.KeyId == request.HeroId)
                {
                    reply.DownWeaponId = hero.WeaponId;
                    hero.WeaponId = 0;
                    reply.HeroInfo = hero;
                }
            }
            return reply.ToByteString();
        }

        /// <summary>
        /// A batch trains at once when its building has none training, else it waits behind the
        /// last one; its time is the arms' unit time in the table for each soldier. An instant
        /// batch keeps no queue.
        /// </summary>
        private ByteString TrainArmsReply(ReqTrainArms request)
        {
            var reply = new ResTrainArms { SimulateId = request.SimulateId };
            if (request.IsInstant)
            {
                return reply.ToByteString();
            }
            var now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            var arms = Table<UFramework.ArmsData_ARRAY>("ArmsData")
                .Items.First(a => a.Id == request.ArmsInfo.ArmsId);
            var last = _armyQueues.Values.Where(q => q.HostBuildingUid == request.HostBuildingUid && q.EndTime > now)
                .OrderBy(q => q.EndTime).LastOrDefault();
            var queue = new ArmyQueue
            {
                Id = _nextQueueId++,
                ArmyId = arms.Id,
                ArmsType = arms.Type,
                SingleTime = arms.Time * 1000,
                TotalTime = arms.Time * 1000L * request.ArmsInfo.Count,
                TotalCount = request.ArmsInfo.Count,
                LeftCount = request.ArmsInfo.Count,
                HostBuildingUid = request.HostBuildingUid,
                Status = last == null ? ArmyQueue.Types.ArmyQueueStatus.Training : ArmyQueue.Types.ArmyQueueStatus.NormalWaiting
            };
            queue.StartTime = last == null ? now : last.EndTime;
            queue.EndTime = queue.StartTime + queue.TotalTime;
            queue.MarkTime = queue.StartTime;
            _armyQueues[queue.Id] = queue;
            reply.ArmsQueue = queue;
            return reply.ToByteString();
        }

        /// <summary>
        /// An upgrade that is not finished at once comes back as the building's new state: upgrading
        /// from now for the next level's build time in the building level table. A speed-up for
        /// gold or for free comes back as the building at its next level; with items, as the upgrade
        /// ending earlier by the items' seconds in the item table, or at its next level once none is left.
        /// </summary>
        private void BuildingPush(NetworkStream stream, CmdWrapper request)
        {
            if (request.CmdType == CmdType.NotifyBuildingSpeedup)
            {
                var speedup = NotifyBuildingSpeedup.Parser.ParseFrom(request.CmdData);
                var sped = _player.BuildingList.FirstOrDefault(b => b.BuildingId == speedup.BuildingId);
                if (sped == null)
                {
                    return;
                }
                if (speedup.CostType == NotifyBuildingSpeedup.Types.SpeedupCostType.TypeItem)
                {
                    BuildingInfo started;
                    if (!_upgrades.TryGetValue(sped.BuildingId, out started))
                    {
                        return;
                    }
                    started.EndTime -= SpeedUpTime(speedup.ItemId, speedup.Num);
                    var left = started.EndTime - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                    if (left > 0)
                    {
                        started.PassTime = started.TotalTime - left;
                        Send(stream, new CmdWrapper { CmdType = CmdType.PushBuildingInfo, CmdData = new PushBuildingInfo { BuildingInfo = started }.ToByteString() });
                        return;
                    }
                }
                // Finished at once, for gold, for free or with items that cover the time left: the building stands at its next level.
                _upgrades.Remove(sped.BuildingId);
                sped.Level++;
                Send(stream, new CmdWrapper { CmdType = CmdType.PushBuildingInfo, CmdData = new PushBuildingInfo { BuildingInfo = sped }.ToByteString() });
                return;
            }
            if (request.CmdType != CmdType.NotifyBuildingUpgrade)
            {
                return;
            }
            var upgrade = NotifyBuildingUpgrade.Parser.ParseFrom(request.CmdData);
            var building = _player.BuildingList.FirstOrDefault(b => b.BuildingId == upgrade.BuildingId);
            if (upgrade.IsInstantFinish || building == null)
            {
                return;
            }
            var level = Table<UFramework.BuildingLevel_ARRAY>("BuildingLevel")
                .Items.First(l => l.TypeId == building.TypeId && l.Level == building.Level + 1);
            var now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            var upgrading = new BuildingInfo(building) { IsUpgrade = true, StartTime = now, TotalTime = level.BuildTime * 1000L, EndTime = now + level.BuildTime * 1000L };
            _upgrades[building.BuildingId] = upgrading;
            Send(stream, new CmdWrapper { CmdType = CmdType.PushBuildingInfo, CmdData = new PushBuildingInfo { BuildingInfo = upgrading }.ToByteString() });
        }

        /// <summary>
        /// Making or breaking down outbuildings comes back as the player's stack of that outbuilding with its new count;
        /// the first one made starts a stack.
        /// </summary>
        private void OutBuildingPush(NetworkStream stream, CmdWrapper request)
        {
            OutBuildingInfo stack;
            if (request.CmdType == CmdType.NotifyOutBuildingMixture)
            {
                var mixture = NotifyOutBuildingMixture.Parser.ParseFrom(request.CmdData);
                stack = _player.OutBuildingInfos.FirstOrDefault(o => o.ConfigId == mixture.OutBuildingCfgId);
                if (stack == null)
                {
                    stack = new OutBuildingInfo { UId = _player.OutBuildingInfos.Select(o => o.UId).DefaultIfEmpty().Max() + 1, ConfigId = mixture.OutBuildingCfgId };
                    _player.OutBuildingInfos.Add(stack);
                }
                stack.Count += mixture.Num;
            }
            else if (request.CmdType == CmdType.NotifyOutBuildingBreakdown)
            {
                var breakdown = NotifyOutBuildingBreakdown.Parser.ParseFrom(request.CmdData);
                stack = _player.OutBuildingInfos.FirstOrDefault(o => o.UId == breakdown.OutBuildingUid);
                if (stack == null)
                {
                    return;
                }
                stack.Count -= breakdown.Num;
            }
            else
            {
                return;
            }
            Send(stream, new CmdWrapper { CmdType = CmdType.PushOutBuildingInfo, CmdData = new PushOutBuildingInfo { OutBuildingInfo = stack }.ToByteString() });
        }

        /// <summary>
        /// A canceled batch is forgotten. A batch sped up for gold or for free ends now; with items
        /// it ends earlier by the items' seconds in the item table.
        /// </summary>
        private void ArmsQueueNotify(CmdWrapper request)
        {
            if (request.CmdType == CmdType.NotifyArmsQueueCancel)
            {
                _armyQueues.Remove(NotifyArmsQueueCancel.Parser.ParseFrom(request.CmdData).QueueId);
            }
            if (request.CmdType != CmdType.NotifySpeedQueue)
            {
                return;
            }
            var notify = NotifySpeedQueue.Parser.ParseFrom(request.CmdData);
            ArmyQueue queue;
            if (notify.QueueType != (int)QueueType.ArmsBuild || !_armyQueues.TryGetValue(notify.QueueId, out queue))
            {
                return;
            }
            if (notify.IsFree == 1 || notify.IsUseCurrency == 1)
            {
                _armyQueues.Remove(queue.Id);
                return;
            }
            queue.EndTime -= SpeedUpTime(notify.ItemId, notify.Num);
        }
    }
}
