/*
 * Sets up and drives one battle between an active player (red) and a passive player (blue), and
 * builds the result message. Construction loads static game data, and InitWithProtobuf builds the
 * BattleManager. Frames then run as RunOneStep followed by LateUpdate, either from outside or
 * through RunStandalone. LateUpdate decides the outcome from which sides still have living armies,
 * and SetResult writes the winner and loser with per-army kill and loss figures.
 */
using System;
using System.Linq;
using BattleLogic;
using BattleLogic.Abilities;
using BattleLogic.Config;
using BattleLogic.Entities;
using BattleLogic.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Com.Albetro.Cod.Protocol;

namespace BattleLogic
{
    public class BattleService
    {
        public BattleService(IDataSource source)
        {
            // Static data is loaded only by the first service created; later sources are ignored.
            DataManager.Init(source);
        }

        public BattleState BattleState { get; set; }

        public BattleManager BattleManager { get; private set; }

        public ResBattleInfo ResultData = new ResBattleInfo();

        public void InitWithProtobuf(ReqBattleInfo data)
        {
            // Only the first entry of each config list is read; red is the active side and blue
            // the passive side.
            var actConf = new PlayerConfig(data.ActiveConfig[0]);
            var pasConf = new PlayerConfig(data.PassiveConfig[0]);

            _Init(
                data.ActiveConfig[0].PvpArmyConfig,
                data.PassiveConfig[0].PvpArmyConfig,
                actConf,
                pasConf,
                data.RandomSeed);
        }

        private void _Init(
            Google.Protobuf.Collections.RepeatedField<PvpArmyConfig> reds,
            Google.Protobuf.Collections.RepeatedField<PvpArmyConfig> blues,
            PlayerConfig redPlayer, PlayerConfig bluePlayer,
            int randomSeed)
        {
            BattleManager = new BattleManager
            {
                InputReds = reds,
                InputBlues = blues,
                RedPlayer = redPlayer,
                BluePlayer = bluePlayer,
            };
            // Every army receives this same context, built from this service and the seed.
            BattleManager.Init(new BattleContext(this, randomSeed));
        }

        /// <summary>
        /// The most frames a standalone battle runs; one still undecided then ends with no winner.
        /// </summary>
        private const int MaxStandaloneFrames = 30000;

        /// <summary>
        ///  独立运行
        /// </summary>
        public void RunStandalone(bool mock = false)
        {
            BattleState = BattleState.Started;
            var count = 0;
            // Stops when LateUpdate leaves the Started state or after MaxStandaloneFrames frames,
            // whichever comes first.
            while (BattleState == BattleState.Started && count < MaxStandaloneFrames)
            {
                RunOneStep();
                LateUpdate();
                count++;
            }
            
            SetResult();
        }

        private void SetResult()
        {
            var result = ResultData;
            result.WinerInfo = new PvpUploadInfo();
            result.LoserInfo = new PvpUploadInfo();

            // Only Win and Lose fill in players and damage; any other state, such as a stop at the
            // frame limit, leaves both infos empty.
            if (BattleState == BattleState.Win)
            {
                result.WinerInfo.EntityId = BattleManager.RedPlayer.Uid;
                result.LoserInfo.EntityId = BattleManager.BluePlayer.Uid;

                FillBattleResultData(BattleManager.InputReds, result.WinerInfo.BattleDamage);
                FillBattleResultData(BattleManager.InputBlues, result.LoserInfo.BattleDamage);
            }
            else if (BattleState == BattleState.Lose)
            {
                result.WinerInfo.EntityId = BattleManager.BluePlayer.Uid;
                result.LoserInfo.EntityId = BattleManager.RedPlayer.Uid;

                FillBattleResultData(BattleManager.InputBlues, result.WinerInfo.BattleDamage);
                FillBattleResultData(BattleManager.InputReds, result.LoserInfo.BattleDamage);
            }
        }

        void FillBattleResultData(Google.Protobuf.Collections.RepeatedField<PvpArmyConfig> inputArmy, Google.Protobuf.Collections.RepeatedField<BattleDamage> section)
        {
            var alive = BattleManager.AliveTroops;
            var dead = BattleManager.DeadTroops;
            foreach (var item in inputArmy)
            {
                var battleResult = new BattleDamage
                {
                    ArmyId = item.ArmyId,
                    ArmyConfigId = item.ArmyConfigId,
                    HeroConfigId = item.HeroConfigId
                };

                // Every configured army is in one of the two maps, so the dead lookup is reached
                // only for armies that died.
                var army = alive.ContainsKey(item.ArmyId) ? alive[item.ArmyId] : dead[item.ArmyId];

                battleResult.Kill = army.RtData.Kill;
                // Loss is starting size minus current size; for example, 100 at the start and 60
                // left gives 40.
                battleResult.Loss = army.Data.Size - army.RtData.Size;
                battleResult.Total = army.Data.Size;

                section.Add(battleResult);
            }
        }
        /// <summary>
        /// 以帧为单位运行
        /// </summary>
        public void RunOneStep()
        {
            BattleManager.Update();
        }
        /// <summary>
        /// 逻辑帧尾处理
        /// </summary>
        public void LateUpdate()
        {
            BattleManager.LateUpdate();

            // If both sides die in the same frame, the result is Lose because red is checked
            // first.
            var redCount = BattleManager.AliveTroops.Count(item => item.Value.Side == BattleSide.Red);
            if (redCount == 0)
            {
                BattleState = BattleState.Lose;
            }
            else if (redCount == BattleManager.AliveTroops.Count)
            {
                BattleState = BattleState.Win;
            }

            // Idles the remaining armies as soon as a result is reached.
            if (BattleState != BattleState.Started) BattleManager.OnStop();
        }

        public void Release()
        {
        }
    }
}

namespace BattleLogic.Config
{
    public sealed class PlayerConfig
    {
        public long Uid;
        public string PlayerName;
        public int PlayerLevel;
        public bool IsPlayer;

        public PlayerConfig()
        {
        }

        /// <summary>
        /// Copies the protobuf player; IsPlayer is true only for entities of type Player.
        /// </summary>
        public PlayerConfig(PvpPlayerConfig o)
        {
            Uid = o.Uid;
            PlayerLevel = o.Level;
            PlayerName = o.PlayerName;
            IsPlayer = o.EntityType == BattleEntityType.Player;
        }
    }
}
