/*
 * Plays a PvP battle of the player's two heroes against two enemy armies in the playback scene,
 * and checks it against the battle logic. The constructor puts the game's statics in place: a
 * temporary prefs folder, an unpaced player loop, the texts, the heroes, the window manager, a
 * SceneLoadManager and the PvP scene builder. Dispose sets them back. Battle builds the request
 * from a seed, and StartBattle loads the scene with it and presses start. The tests then step
 * frames until the scene's battle has gone as far as they need.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Model.World;
using Assets.CustomAssets.Scripts.View.PvpBattle;
using Assets.CustomAssets.Scripts.View.PvpBattle.Entities;
using Assets.CustomAssets.Scripts.View.Ui;
using Assets.CustomAssets.Scripts.View.UiManager;
using BattleLogic;
using BattleLogic.Model;
using Com.Albetro.Cod.Protocol;
using Google.Protobuf.Collections;
using Start;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public partial class PvpTests : WithTables
    {
        /// <summary>
        /// A fresh folder for each test instance, so prefs never carry over; Dispose deletes it.
        /// </summary>
        private readonly string _prefs = Path.Combine(Path.GetTempPath(), "pvp-tests-" + Guid.NewGuid());

        public PvpTests()
        {
            PlayerPrefs.Folder = _prefs;
            PlayerLoop.Paced = false;
            FileUtil.LoadPathFile("LocalFilePath");
            LangUtil.GetValueFunc = GdsManager.Instance.GetValueFunc;
            PlayerModel.IsPlayerDataReady = true;
            // Heroes 101 and 102 with 300 and 200 soldiers; the enemy in Battle gets the same hero
            // and arms types with 280 and 220.
            var heroes = new RepeatedField<ProtoHero>
            {
                new ProtoHero { TypeId = 101, KeyId = 1, Level = 1, Rank = 1, ArmsId = 10101, ArmsNum = 300 },
                new ProtoHero { TypeId = 102, KeyId = 2, Level = 1, Rank = 1, ArmsId = 10201, ArmsNum = 200 }
            };
            PlayerModel.PlayerData.SetHeroData(heroes);
            new GameObject("UiRoot").AddComponent<CODWindowManager>();
            var loader = new GameObject("SceneLoadManager");
            // The loader stays inactive while its component is added and its private Mask is set,
            // so whatever runs on activation already finds a Mask.
            loader.SetActive(false);
            typeof(SceneLoadManager).GetField("Mask", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(loader.AddComponent<SceneLoadManager>(), new GameObject("Mask"));
            loader.SetActive(true);
            SceneManager.SceneBuilder = ScenePvp.Build;
        }

        public override void Dispose()
        {
            PlayerLoop.Reset();
            PlayerLoop.Paced = true;
            SceneManager.SceneBuilder = null;
            // The battle request is cleared so that a later test's scene does not pick it up.
            NoObjSingleton<WorldMapData>.Instance.CurrentPvpData = null;
            PlayerModel.IsPlayerDataReady = false;
            LangUtil.GetValueFunc = null;
            PlayerPrefs.Folder = null;
            if (Directory.Exists(_prefs))
            {
                Directory.Delete(_prefs, true);
            }
            base.Dispose();
        }

        [Fact]
        public void BattleOfThePlayersHeroesPlaysInThePvpSceneAsTheLogicComputesIt()
        {
            var battle = Battle(7);
            var service = StartBattle(battle);

            // The scene's battle must reach End within the limit of 60 given to RunUntil.
            Assert.True(PlayerLoop.RunUntil(() => service.BattleState == BattleState.End, 60));

            // The same request and seed are also run standalone, without the scene; its result is
            // what the scene must match.
            var expected = new BattleService(GdsManager.Instance);
            expected.InitWithProtobuf(battle);
            expected.RunStandalone();
            var winner = expected.ResultData.WinerInfo.EntityId;
            // Red's Uid is the player's Id and blue's is Id + 1, so a Win from the logic means the
            // player's entity won.
            Assert.Equal(expected.BattleState == BattleState.Win ? PlayerModel.PlayerData.Id : PlayerModel.PlayerData.Id + 1, winner);
            // Dead troops are included so that every army named in the damage lists is found
            // exactly once.
            var armies = service.BattleManager.AliveTroops.Values.Concat(service.BattleManager.DeadTroops.Values).ToList();
            foreach (var damage in expected.ResultData.WinerInfo.BattleDamage.Concat(expected.ResultData.LoserInfo.BattleDamage))
            {
                var army = armies.Single(a => a.ArmyId == damage.ArmyId);
                // Loss is the starting size minus what is left, and Kill is the runtime kill
                // count.
                Assert.Equal(damage.Loss, army.Data.Size - army.RtData.Size);
                Assert.Equal(damage.Kill, army.RtData.Kill);
            }
        }

        [Fact]
        public void EachArmysUnitsFollowItsStateAndFallWithItsTroops()
        {
            var service = StartBattle(Battle(3));
            var nodes = UnityEngine.Object.FindObjectsOfType<ArmyNode>();
            // Two armies on each side.
            Assert.Equal(4, nodes.Length);

            // Three units show an army; one goes for each third of its troops lost.
            Assert.True(PlayerLoop.RunUntil(() => nodes.Any(n => n.Army.RtData.Size * 3 < n.Army.Data.Size * 2 && !n.Army.IsDead), 60));
            // One more frame lets the nodes update their units after the loss.
            PlayerLoop.RunFrame();
            Assert.Contains(nodes, n => n.Units.Count < 3 && !n.Army.IsDead);

            foreach (var node in nodes.Where(n => !n.Army.IsState(ArmyState.Idle)))
            {
                var perUnit = node.Army.Data.Size / 3f;
                // Units are the remaining troops over a third of the start, rounded up: size 300
                // with 150 left gives 100 per unit and ceil(1.5) = 2 units.
                Assert.Equal(Mathf.CeilToInt(node.Army.RtData.Size / perUnit), node.Units.Count);
                // Every unit is in the same state as its army's state machine.
                Assert.All(node.Units, unit => Assert.Equal(node.Army.Fsm.CurState.Name, unit.Fsm.CurState.Name));
            }
        }

        /// <summary>
        /// Loads the PvP scene as a replay does, reads the tips and starts; the battle field's
        /// service is returned.
        /// </summary>
        private static BattleService StartBattle(ReqBattleInfo battle)
        {
            // The scene reads the battle from WorldMapData's CurrentPvpData.
            NoObjSingleton<WorldMapData>.Instance.CurrentPvpData = battle;

            SceneLoadManager.Instance.LoadScene(SceneStateEnum.PvpPlaybackEnter);
            Assert.True(PlayerLoop.RunUntil(() => CODWindowManager.Instance.CheckOpenWindow(UiViewEnum.PvpStartTipsView), 10));
            PlayerLoop.RunFrames(10);
            var tips = CODWindowManager.Instance.GetWindowByName("PvpStartTipsView").GetComponent<PvpStartTipsView>();
            // The start button of the tips calls this.
            typeof(PvpStartTipsView).GetMethod("OnStartClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tips, null);

            var field = UnityEngine.Object.FindObjectOfType<BattleFieldView>();
            // The service is held in BattleFieldView's private _service field.
            var service = (BattleService)typeof(BattleFieldView).GetField("_service", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(field);
            PlayerLoop.RunFrame();
            // After one frame the start click must have started the battle.
            Assert.Equal(BattleState.Started, service.BattleState);
            return service;
        }

        /// <summary>
        /// The player (red) with its heroes and their soldiers against two armies of the same
        /// kinds, on the rows the formation screen prefers for them.
        /// </summary>
        private static ReqBattleInfo Battle(int seed)
        {
            var battle = new ReqBattleInfo { BattleId = 1, RandomSeed = seed };
            var red = new PvpPlayerConfig { Uid = PlayerModel.PlayerData.Id, PlayerName = "Commander", Level = 1, EntityType = BattleEntityType.Player };
            // Red's army ids are the heroes' KeyIds 1 and 2, which differ from blue's 101 and 102,
            // so the army lookups by id stay unambiguous.
            foreach (var hero in PlayerModel.PlayerData.GetCanBattleHero())
            {
                red.PvpArmyConfig.Add(Army(hero.KeyId, hero.TypeId, hero.ArmsId, hero.ArmsNum));
            }
            var blue = new PvpPlayerConfig { Uid = PlayerModel.PlayerData.Id + 1, PlayerName = "Enemy", Level = 1, EntityType = BattleEntityType.Player };
            blue.PvpArmyConfig.Add(Army(101, 101, 10101, 280));
            blue.PvpArmyConfig.Add(Army(102, 102, 10201, 220));
            battle.ActiveConfig.Add(red);
            battle.PassiveConfig.Add(blue);
            return battle;
        }

        private static PvpArmyConfig Army(long armyId, int heroId, int armsId, int size)
        {
            // The arms table gives the type; tank arms get 4 as the fifth argument of
            // BattleTests.Army, and all others get 3.
            var tank = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(armsId).Type == (int)ArmsType.Tank;
            return BattleTests.Army(armyId, heroId, armsId, size, tank ? 4 : 3, 2);
        }
    }
}
