/*
 * Drives one PvP battle scene. It builds a BattleService from the world map's current PvP data and
 * creates one ArmyNode per alive troop, then steps through BattleState. Init waits in LateUpdate
 * until the start-tips view fires OnTipsReady. Started advances the logic once per FixedUpdate.
 * Win or Lose switches to End and opens the result view after a delay. The spawn pool on this
 * object becomes the shared projectile pool, and the static helpers set Time.timeScale relative to
 * the scale saved in Awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Sound;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.World;
using Assets.CustomAssets.Scripts.View.PvpBattle.Entities;
using Assets.CustomAssets.Scripts.View.UiManager;
using BattleLogic;
using BattleLogic.Entities;
using BattleLogic.Model;
using FixedMath;
using Google.Protobuf.Collections;
using PathologicalGames;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.View.PvpBattle
{
    public class BattleFieldView : MonoBehaviour 
    {
        public GameObject ArmyNodePrefab;

        public Terrain Terrain { get; private set; }

        private BattleService _service;

        private List<ArmyNode> _allArmyNodes;

        /// <summary>
        /// Also published as SpawnPoolReference.Current, which ProjectileRenderer.OnHit uses for
        /// despawning and hit effects.
        /// </summary>
        private SpawnPool _effectPool;

        public static Action OnTipsReady;

        private bool _tipsReady;

        /// <summary>
        /// Static, so Pause, Resume and SpeedUp can be called without an instance; it holds the
        /// time scale captured by the most recent Awake.
        /// </summary>
        private static float _oriTimeScale;

        private static float _enterTime;
        public static float TimeElapsed { get; private set; }

        void Awake()
        {
            _effectPool = GetComponent<SpawnPool>();
            // Any projectile that despawns through SpawnPoolReference.Current goes to this scene's
            // pool from here on.
            SpawnPoolReference.Current = _effectPool;
            _allArmyNodes = new List<ArmyNode>();
            _service = new BattleService(GdsManager.Instance);
            _service.BattleState = BattleState.None;
            // Makes one logic step as long as one physics step, because RunOneStep is called once
            // per FixedUpdate.
            Timer.LogicDelta = Time.fixedDeltaTime;

            _oriTimeScale = Time.timeScale;
            _enterTime = Time.timeSinceLevelLoad;
            TimeElapsed = 0f;
        }

        private void OnEnable()
        {
            // The delegate is replaced on every enable; the tips view invokes it to unlock the
            // Init-to-Started transition in _CheckInit.
            OnTipsReady = () => { _tipsReady = true; };
        }

        private void OnDisable()
        {
            // Restores the saved time scale, so a pause or speed-up does not outlive this view.
            Time.timeScale = _oriTimeScale;
        }

        void OnDestroy()
        {
            _service.Release();
        }

        void Start()
        {
            Terrain = Terrain.activeTerrain;
            if (NoObjSingleton<WorldMapData>.Instance.CurrentPvpData == null)
            {
                Debug.LogError("not battle data.");
            }
            else
            {
                _service.InitWithProtobuf(NoObjSingleton<WorldMapData>.Instance.CurrentPvpData);
            }

            // Each alive troop gets its own ArmyNode, and the list is kept so _CheckInit can look
            // at every node.
            foreach (var kv in _service.BattleManager.AliveTroops)
            {
                var tr = kv.Value;
                var node = InitArmyNode(tr);
                _allArmyNodes.Add(node);
            }
            _service.BattleState = BattleState.Init;

            // The HUD is opened with the service, so it works on the same battle instance that
            // FixedUpdate steps.
            CODWindowManager.Instance.Open(UiViewEnum.PvpHudView, _service);
            CODWindowManager.Instance.Open(UiViewEnum.PvpStartTipsView);
        }

        private ArmyNode InitArmyNode(ArmyEntity army)
        {
            // The holder is named side-hyphen-army id; ArmyNode.Update reads this name back as
            // curTargetName for a targeted army.
            var nodeHolder = new GameObject(army.Side + "-" + army.ArmyId);
            nodeHolder.transform.SetParent(transform);

            Vector3 pos = new Vector3(army.Position.x, army.Position.y, army.Position.z);
            Vector3 forward = new Vector3(army.Forward.x, army.Forward.y, army.Forward.z);
            // Spawns the node at the army's logical position, facing its logical forward vector,
            // under its own holder.
            var armyNodeGo = Instantiate(ArmyNodePrefab, pos, Quaternion.LookRotation(forward), nodeHolder.transform);
            armyNodeGo.name = "ArmyNode";

            var node = armyNodeGo.GetComponent<ArmyNode>();
            node.Bind(army);

            return node;
        }
	
        // Update is called once per frame
        void Update () {
            // Static so other views can read how long the battle scene has run, measured from
            // Awake.
            TimeElapsed = Time.timeSinceLevelLoad - _enterTime;
        }

        void FixedUpdate()
        {
            switch (_service.BattleState)
            {
                case BattleState.None:
                    break;
                case BattleState.Init:
                    break;
                case BattleState.Started:
                    // Logic runs only while Started, one step per fixed tick, followed by the
                    // service's LateUpdate.
                    _service.RunOneStep();
                    _service.LateUpdate();
                    break;
                case BattleState.Win:
                    break;
                case BattleState.Lose:
                    break;
                default:
                    break;
            }
           
        }

        private void LateUpdate()
        {
            switch (_service.BattleState)
            {
                case BattleState.None:
                    break;
                case BattleState.Init:
                    _CheckInit();
                    break;
                case BattleState.Started:
                    break;
                case BattleState.Win:
                    // ShowResultUi switches the state to End, which this switch handles only
                    // through default, so the result UI is started just once.
                    ShowResultUi();
                    break;
                case BattleState.Lose:
                    ShowResultUi();
                    break;
                default:
                    break;
            }
        }

        private void _CheckInit()
        {
            bool finish = true;
            foreach (var node in _allArmyNodes)
            {
                if (node.Initialized == false)
                {
                    finish = false;
                    break;
                }
            }
            // The value that decides the start is _tipsReady, which becomes true only after
            // OnTipsReady has been invoked.
            finish = _tipsReady;
            if (finish)
            {
                _service.BattleState = BattleState.Started;
                // Background music drops to 0.7 once the battle starts; the result sequence later
                // mutes it and then sets it back to 1.
                SoundManager.SetBgmVolume(0.7f);
            }
        }

        /// <summary>
        /// Terrain is assigned in Start, so this needs Start to have run first.
        /// </summary>
        public float GetHeightOnTerrain(Vector3 pos)
        {
            return Terrain.SampleHeight(pos);
        }

        private void ShowResultUi()
        {
            _service.BattleState = BattleState.End;
            StartCoroutine(_ShowResultUi());
        }

        private IEnumerator _ShowResultUi()
        {
            // WaitForSeconds counts scaled time, so Pause, which sets timeScale to 0, also holds
            // this delay.
            yield return new WaitForSeconds(2.5f);
            SoundManager.SetBgmVolume(0f);
            // Mutes the music while the result view opens, then restores full volume 2.5 seconds
            // later.
            StartCoroutine(_delayRecoverBgmVolume());
            CODWindowManager.Instance.Open(UiViewEnum.PvpEndResultView);
        }

        private IEnumerator _delayRecoverBgmVolume()
        {
            yield return new WaitForSeconds(2.5f);
            SoundManager.SetBgmVolume(1f);
        }

        public static void Pause()
        {
            Time.timeScale = 0f;
        }

        public static void Resume()
        {
            Time.timeScale = _oriTimeScale;
        }

        /// <summary>
        /// Only 0 and 1 are handled: with a saved scale of 1, speed 0 gives 1 and speed 1 gives
        /// 1.5. Any other value leaves the time scale as it is.
        /// </summary>
        public static void SpeedUp(int speed)
        {
            if (speed == 0)
            {
                Time.timeScale = _oriTimeScale;
            }
            else if (speed ==1)
            {
                Time.timeScale = _oriTimeScale * 1.5f;
            }
        }
    }
}
