/*
 * Runs the battle logic on battles built from the game's data tables and checks their outcomes.
 * Battle makes a request with a red and a blue player, Player gives each up to two armies, and
 * Army fills each army's stats from the hero and arms rows that GdsManager.Instance holds. Prepare
 * only initializes a BattleService from the request, so a test can step it, move armies or apply
 * damage by hand. Resolve also calls RunStandalone, and the test then reads the final state and
 * results. The tests check who wins, what each side reports as lost and killed, that one seed
 * repeats exactly, the damage formula, target choice and how an army dies.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using BattleLogic;
using BattleLogic.Entities;
using BattleLogic.Model;
using Com.Albetro.Cod.Protocol;
using FixedMath;
using Xunit;

namespace Game.Tests
{
    public class BattleTests : WithTables
    {
        /// <summary>
        /// Row ids in the hero list and the arms table, looked up by Army; each hero leads the
        /// matching kind of arms.
        /// </summary>
        private const int SoldierHero = 101;
        private const int TankHero = 102;
        private const int Soldiers = 10101;
        private const int Tanks = 10201;

        [Fact]
        public void PvpBattleResolvesWithTheLossesOfEachSide()
        {
            // Red has 600 soldiers and 400 tanks against blue's 550 and 450, so either side may
            // win; the test accepts both outcomes and checks that the result agrees with the one
            // reached.
            var service = Resolve(Battle(1, 600, 400, 550, 450));

            Assert.Contains(service.BattleState, new[] { BattleState.Win, BattleState.Lose });
            var result = service.ResultData;
            // BattleState is read from red's side: Win means uid 1 won. The loser is then 3 -
            // winner, so 1 gives 2 and 2 gives 1.
            var winner = service.BattleState == BattleState.Win ? 1 : 2;
            Assert.Equal(winner, result.WinerInfo.EntityId);
            Assert.Equal(3 - winner, result.LoserInfo.EntityId);
            // Both of the loser's armies are listed and wiped out, while the winner lost only part
            // of some army and made at least one kill.
            Assert.Equal(2, result.LoserInfo.BattleDamage.Count);
            Assert.All(result.LoserInfo.BattleDamage, item => Assert.Equal(item.Total, item.Loss));
            Assert.Contains(result.WinerInfo.BattleDamage, item => item.Loss < item.Total);
            Assert.Contains(result.WinerInfo.BattleDamage, item => item.Kill > 0);
        }

        [Fact]
        public void StrongSideBeatsWeakSide()
        {
            // Blue has four times red's soldiers and tanks, so red, the side the state is read
            // from, loses.
            var service = Resolve(Battle(1, 200, 100, 800, 400));

            Assert.Equal(BattleState.Lose, service.BattleState);
            Assert.Equal(2, service.ResultData.WinerInfo.EntityId);
            Assert.Equal(1, service.ResultData.LoserInfo.EntityId);
        }

        [Fact]
        public void ABattleWhoseArmiesNeverMeetEndsWithNoWinner()
        {
            var battle = Battle(1, 10, 10, 10, 10);
            foreach (var army in battle.ActiveConfig[0].PvpArmyConfig.Concat(battle.PassiveConfig[0].PvpArmyConfig))
            {
                // With every speed at zero, no army leaves its starting slot.
                army.Speed = 0;
            }
            var service = Prepare(battle);

            // Wait returns false after 60 seconds, so a run that never ends fails the test instead
            // of hanging it. A run with no clash must stop with the state still Started and no
            // damage on the winner's side.
            Assert.True(Task.Run(() => service.RunStandalone()).Wait(TimeSpan.FromSeconds(60)));
            Assert.Equal(BattleState.Started, service.BattleState);
            Assert.Empty(service.ResultData.WinerInfo.BattleDamage);
        }

        [Fact]
        public void SameSeedGivesTheSameResult()
        {
            // Two separate services get identical requests with seed 42, and Assert.Equal must
            // find their results equal.
            var first = Resolve(Battle(42, 500, 300, 480, 320)).ResultData;
            var second = Resolve(Battle(42, 500, 300, 480, 320)).ResultData;

            Assert.Equal(first, second);
        }

        [Fact]
        public void DamageIsAttackTimesUnitsScaledByRestraint()
        {
            // AliveTroops is keyed by army id: 1 and 2 are red, 101 and 102 are blue. With ten
            // units each, the expected values give 30 × 10 × 1.5 = 450, 10 × 10 × 0.5 = 50 and 10
            // × 10 = 100.
            var service = Prepare(Battle(1, 10, 10, 10, 10));
            var redSoldiers = service.BattleManager.AliveTroops[1];
            var redTanks = service.BattleManager.AliveTroops[2];
            var blueSoldiers = service.BattleManager.AliveTroops[101];
            var blueTanks = service.BattleManager.AliveTroops[102];

            // Tank guns against infantry armour 150%, infantry against tank armour 50%, a pair
            // with no Restraint row 100%.
            Assert.Equal(30 * 10 * 3 / 2, (int)BattleHelper.CalculateDamage(new AttackData(redTanks, blueSoldiers)));
            Assert.Equal(10 * 10 / 2, (int)BattleHelper.CalculateDamage(new AttackData(redSoldiers, blueTanks)));
            Assert.Equal(10 * 10, (int)BattleHelper.CalculateDamage(new AttackData(redSoldiers, blueSoldiers)));
        }

        [Fact]
        public void ArmyChasesTheClosestEnemyThenAttacksThePreferredOneInRange()
        {
            var service = Prepare(Battle(1, 10, 10, 10, 10));
            var manager = service.BattleManager;
            var redTanks = manager.AliveTroops[2];
            var blueSoldiers = manager.AliveTroops[101];
            var blueTanks = manager.AliveTroops[102];

            // From the starting slots, the first step sets red's tanks chasing blue's tanks, the
            // closest enemy, which is still out of range.
            service.RunOneStep();

            Assert.Equal(TargetHint.Chase, redTanks.TargetInfo.Hint);
            Assert.Same(blueTanks, redTanks.TargetInfo.Target);

            // Both in range (4), the tank closer: the tank hero's AI prefers soldiers.
            blueTanks.Position = redTanks.Position + new Vector3F(2, 0, 0);
            blueSoldiers.Position = redTanks.Position + new Vector3F(0, 0, 3);
            // LateUpdate runs on the hand-set positions before the next step chooses a target.
            manager.LateUpdate();
            service.RunOneStep();

            Assert.Equal(TargetHint.Attack, redTanks.TargetInfo.Hint);
            Assert.Same(blueSoldiers, redTanks.TargetInfo.Target);
        }

        [Fact]
        public void ArmyLosesUnitsWithItsHpAndDiesAtZero()
        {
            // Blue has no tanks, so its soldiers are its only army and their death ends the
            // battle.
            var service = Prepare(Battle(1, 10, 10, 10, 0));
            var redTanks = service.BattleManager.AliveTroops[2];
            var blueSoldiers = service.BattleManager.AliveTroops[101];

            BattleHelper.ApplyDamage(850, redTanks, blueSoldiers);
            service.LateUpdate();

            // 150 Hp left of 1000 at 100 a unit: two units, the second one wounded; the first hit's
            // eight kills are the attacker's.
            Assert.Equal(2, blueSoldiers.RtData.Size);
            Assert.Equal(8, redTanks.RtData.Kill);
            // Blue still has an army, so no side has won yet.
            Assert.Equal(BattleState.None, service.BattleState);

            // The last 150 Hp brings the army to zero. FrameState marks it dead at once, but the
            // size, the Die state, the DeadTroops entry and the Win only appear after LateUpdate.
            BattleHelper.ApplyDamage(150, redTanks, blueSoldiers);
            Assert.True(blueSoldiers.FrameState.IsDead);
            service.LateUpdate();

            Assert.Equal(0, blueSoldiers.RtData.Size);
            Assert.True(blueSoldiers.IsState(ArmyState.Die));
            Assert.Same(blueSoldiers, service.BattleManager.DeadTroops[101]);
            Assert.Equal(BattleState.Win, service.BattleState);
        }

        private static BattleService Prepare(ReqBattleInfo battle)
        {
            var service = new BattleService(GdsManager.Instance);
            service.InitWithProtobuf(battle);
            return service;
        }

        private static BattleService Resolve(ReqBattleInfo battle)
        {
            var service = Prepare(battle);
            service.RunStandalone();
            return service;
        }

        /// <summary>
        /// Red (player 1, armies 1 and 2) against blue (player 2, armies 101 and 102): each a
        /// soldier hero's infantry and a tank hero's tanks, in the slots the formation screen
        /// prefers for them. A size of 0 leaves that army out.
        /// </summary>
        private static ReqBattleInfo Battle(int seed, int redSoldiers, int redTanks, int blueSoldiers, int blueTanks)
        {
            // The seed goes into RandomSeed. Red is the active side and blue the passive one,
            // which is why BattleState reads from red's view.
            var battle = new ReqBattleInfo { BattleId = 1, RandomSeed = seed };
            battle.ActiveConfig.Add(Player(1, 1, redSoldiers, redTanks));
            battle.PassiveConfig.Add(Player(2, 101, blueSoldiers, blueTanks));
            return battle;
        }

        private static PvpPlayerConfig Player(long uid, long firstArmyId, int soldiers, int tanks)
        {
            var player = new PvpPlayerConfig { Uid = uid, PlayerName = "Player " + uid, Level = 1, EntityType = BattleEntityType.Player };
            if (soldiers > 0) player.PvpArmyConfig.Add(Army(firstArmyId, SoldierHero, Soldiers, soldiers, 3, 2));
            if (tanks > 0) player.PvpArmyConfig.Add(Army(firstArmyId + 1, TankHero, Tanks, tanks, 4, 1));
            return player;
        }

        /// <summary>
        /// An army as the game builds one from its tables: the arms row's stats, the hero's AI and
        /// its three skills at level 1.
        /// </summary>
        internal static PvpArmyConfig Army(long armyId, int heroId, int armsId, int size, int row, int line)
        {
            var hero = GdsManager.Instance.GetGds<GdsHeroList>().GetItemById(heroId);
            var arms = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(armsId);
            // Every stat comes from the arms row, except the AI, which is the hero's.
            var army = new PvpArmyConfig
            {
                ArmyId = armyId,
                ArmyConfigId = arms.Id,
                HeroConfigId = hero.Id,
                Name = hero.Name,
                Size = size,
                Position = Formation.VectorToPosition(row, line),
                Arm = arms.Type,
                AT = arms.DamageType,
                Atk = arms.Attack,
                HpPerUnit = arms.HP,
                Speed = arms.MoveSpeed,
                Cd = arms.AttackSpeed,
                Range = arms.AttackDistance,
                FormationId = arms.Formation,
                PSpeed = arms.TrajectorySpeed,
                TargetSelect = hero.HeroAIId,
                DamageType = arms.DamageType,
                ArmorType = arms.ArmorType
            };
            // Each of the hero's three PVP skills is given at level 1.
            army.HeroSkill.Add(hero.PVPSkillId1, 1);
            army.HeroSkill.Add(hero.PVPSkillId2, 1);
            army.HeroSkill.Add(hero.PVPSkillId3, 1);
            return army;
        }
    }
}
