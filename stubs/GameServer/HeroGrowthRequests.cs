// Part of the game server stand-in: its answers for a hero's exp, rank, talents and composing.
using System.Linq;
using Com.Albetro.Cod.Protocol;
using static Com.Albetro.Cod.Protocol.CmdWrapper.Types;

namespace GameServer
{
    /// <summary>
    /// Each answer keeps its change in the server's player. What it spends (items, exploit) and the
    /// heroes it changes are pushed before the reply, so that a window refreshing on the reply's hero
    /// reads them already spent.
    /// </summary>
    public class HeroGrowthRequests
    {
        private readonly Server _server;

        public HeroGrowthRequests(Server server)
        {
            _server = server;
            _server.Answer(CmdType.ReqHeroLevelUp, request => LevelUp(ReqHeroLevelUp.Parser.ParseFrom(request.CmdData)));
            _server.Answer(CmdType.ReqHeroRankUp, request => RankUp(ReqHeroRankUp.Parser.ParseFrom(request.CmdData)));
            _server.Answer(CmdType.ReqHeroTalentLearn, request => LearnTalent(ReqHeroTalentLearn.Parser.ParseFrom(request.CmdData)));
            _server.Answer(CmdType.ReqHeroCompose, request => Compose(ReqHeroCompose.Parser.ParseFrom(request.CmdData)));
        }

        // Each card gives its Param2 of exp; a level takes the next level's HeroExp, up to its star's UnLockLevel.
        private ResHeroLevelUp LevelUp(ReqHeroLevelUp request)
        {
            var hero = _server.Hero(request.HeroKeyId);
            var item = _server.Player.Items.First(i => i.Id == request.ItemUUid);
            hero.Exp += Server.Table<UFramework.Item_ARRAY>("Item").Items.First(i => i.Id == item.ItemId).Param2 * request.Num;
            var cap = Server.Table<UFramework.StarAttribute_ARRAY>("StarAttribute").Items.First(s => s.Id == hero.Star).UnLockLevel;
            var levels = Server.Table<UFramework.HeroLevelData_ARRAY>("HeroLevelData").Items;
            while (hero.Level < cap && hero.Exp >= levels.First(l => l.Id == hero.Level + 1).HeroExp)
            {
                hero.Exp -= levels.First(l => l.Id == hero.Level + 1).HeroExp;
                hero.Level++;
            }
            Spend(item, request.Num);
            return new ResHeroLevelUp { Hero = hero };
        }

        // The next rank's Exploits are spent.
        private ResHeroRankUp RankUp(ReqHeroRankUp request)
        {
            var hero = _server.Hero(request.HeroKeyId);
            hero.Rank++;
            var exploit = _server.Resource(ResourceType.Exploit);
            exploit.Count -= Server.Table<UFramework.Rank_ARRAY>("Rank").Items.First(r => r.Id == hero.Rank).Exploits;
            _server.Push(CmdType.PushResource, new PushResource { Resource = { exploit } });
            return new ResHeroRankUp { Hero = hero };
        }

        // The talent's position is learned for the hero's card item, CostCardNum of them.
        private ResHeroTalentLearn LearnTalent(ReqHeroTalentLearn request)
        {
            var hero = _server.Hero(request.HeroId);
            var talent = Server.Table<UFramework.HeroTalent_ARRAY>("HeroTalent").Items.First(t => t.Id == request.TalentConfigId);
            var card = Server.Table<UFramework.HeroList_ARRAY>("HeroList").Items.First(h => h.Id == hero.TypeId).HeroCardId;
            hero.TalentPositions.Add(talent.PointPosition);
            Spend(_server.Player.Items.First(i => i.ItemId == card), talent.CostCardNum);
            _server.Push(CmdType.PushHerosMsg, new PushHerosMsg { Heros = { hero } });
            return new ResHeroTalentLearn
            {
                Hero = hero,
                CostRewardInfos = { new RewardInfo { RewardType = RewardType.Item, Id = card, Value = talent.CostCardNum } }
            };
        }

        // The hero comes at its lowest star, for that star's GetNeed of its shards.
        private ResHeroCompose Compose(ReqHeroCompose request)
        {
            var star = Server.Table<UFramework.HeroList_ARRAY>("HeroList").Items.First(h => h.Id == request.HeroListConfigId).StarMin;
            var need = Server.Table<UFramework.StarAttribute_ARRAY>("StarAttribute").Items.First(s => s.Id == star).GetNeed;
            var items = Server.Table<UFramework.Item_ARRAY>("Item").Items;
            var shards = _server.Player.Items.First(i => items.Any(t => t.Id == i.ItemId && t.Behavior == "HeroShardItem" && t.Param1 == request.HeroListConfigId));
            var id = _server.Player.Heros.Max(h => h.Id) + 1;
            var hero = new ProtoHero { TypeId = request.HeroListConfigId, Id = id, KeyId = id, Level = 1, Star = star, Rank = 1 };
            _server.Player.Heros.Add(hero);
            Spend(shards, need);
            return new ResHeroCompose
            {
                Hero = hero,
                CostRewardInfos = { new RewardInfo { RewardType = RewardType.Item, Id = shards.ItemId, Value = need } }
            };
        }

        // A stack spent to nothing leaves the bag; the push's count of 0 removes it from the client's.
        private void Spend(ProtoItem item, int count)
        {
            item.Count -= count;
            if (item.Count <= 0)
            {
                _server.Player.Items.Remove(item);
            }
            _server.Push(CmdType.PushUserItems, new PushUserItems { Items = { item } });
        }
    }
}
