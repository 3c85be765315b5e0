// Part of the game server stand-in: its answers for the commander, renaming, energy, ranking and settings.
using System.Linq;
using System.Net.Sockets;
using Com.Albetro.Cod.Protocol;
using Google.Protobuf;
using static Com.Albetro.Cod.Protocol.CmdWrapper.Types;

namespace GameServer
{
    public class CommanderRequests
    {
        // The other players on the server: they hold their names and make up the ranking with the player.
        private static readonly RankingProtoInfo[] Others =
        {
            new RankingProtoInfo { Name = "Ironclad", Score = 5200, RankingHeroProtoInfo = { new RankingHeroProtoInfo { HeroConfigId = 101, HeroStar = 3, HeroForce = 2600 }, new RankingHeroProtoInfo { HeroConfigId = 102, HeroStar = 2, HeroForce = 1800 } } },
            new RankingProtoInfo { Name = "Vesper", Score = 3100, RankingHeroProtoInfo = { new RankingHeroProtoInfo { HeroConfigId = 102, HeroStar = 2, HeroForce = 1700 } } }
        };

        private readonly Server _server;
        private bool _renamed;

        public CommanderRequests(Server server)
        {
            _server = server;
            _server.Answer(CmdType.ReqConfirmRename, request => Rename(ReqConfirmRename.Parser.ParseFrom(request.CmdData).Name));
            _server.Answer(CmdType.ReqRankingInfo, request => Ranking(ReqRankingInfo.Parser.ParseFrom(request.CmdData).RankingType));
            _server.Follow(Pushes);
        }

        private void Pushes(NetworkStream stream, CmdWrapper request)
        {
            if (request.CmdType == CmdType.NotifyNameValidate)
            {
                Server.Send(stream, CmdType.PushNameValidate, new PushNameValidate { Result = Check(NotifyNameValidate.Parser.ParseFrom(request.CmdData).Name) });
            }
            else if (request.CmdType == CmdType.NotifyBuyPlayerPoint)
            {
                var setting = Server.Table<UFramework.Setting_ARRAY>("Setting").Items[0];
                Server.Send(stream, CmdType.PushResource, Take(ResourceType.Diamond, setting.StaminaCost, ResourceType.Point, setting.StaminaValue));
            }
            else if (request.CmdType == CmdType.ReqConfirmRename && _renamed)
            {
                _renamed = false;
                Server.Send(stream, CmdType.PushResource, Take(ResourceType.Diamond, Server.Table<UFramework.Setting_ARRAY>("Setting").Items[0].RenameCost, ResourceType.None, 0));
            }
        }

        private RenameCheckResult Check(string name)
        {
            var length = Server.Table<UFramework.Setting_ARRAY>("Setting").Items[0].NameLen.Split(';').Select(int.Parse).ToArray();
            if (name.Length < length[0] || name.Length > length[1])
            {
                return RenameCheckResult.NameErrorSize;
            }
            if (name == _server.Player.Data.NickName)
            {
                return RenameCheckResult.NameSameCurrent;
            }
            return Others.Any(other => other.Name == name) ? RenameCheckResult.NameRepeated : RenameCheckResult.NameOk;
        }

        private IMessage Rename(string name)
        {
            var result = Check(name);
            if (result == RenameCheckResult.NameOk)
            {
                _server.Player.Data.NickName = name;
                _renamed = true;
            }
            return new ResConfirmRename { Result = result };
        }

        // The player's resources less the cost and plus the gain, as the player now holds them.
        private PushResource Take(ResourceType cost, long price, ResourceType gain, long amount)
        {
            var push = new PushResource();
            foreach (var resource in _server.Player.Data.Resources.Where(r => r.Type == cost || r.Type == gain))
            {
                resource.Count += resource.Type == cost ? -price : amount;
                push.Resource.Add(resource.Clone());
            }
            return push;
        }

        private IMessage Ranking(RankingType type)
        {
            var mine = new RankingProtoInfo { Name = _server.Player.Data.NickName, Score = _server.Player.Heros.Sum(hero => hero.CombatEffectiveness) };
            mine.RankingHeroProtoInfo.AddRange(_server.Player.Heros.Select(hero => new RankingHeroProtoInfo { HeroConfigId = hero.TypeId, HeroStar = hero.Star, HeroForce = hero.CombatEffectiveness }));
            var reply = new ResRankingInfo { RankingType = type, MyRank = mine };
            reply.RankingInfos.AddRange(Others.Select(other => other.Clone()).Append(mine).OrderByDescending(info => info.Score));
            for (var i = 0; i < reply.RankingInfos.Count; i++)
            {
                reply.RankingInfos[i].Rank = i + 1;
            }
            return reply;
        }
    }
}
