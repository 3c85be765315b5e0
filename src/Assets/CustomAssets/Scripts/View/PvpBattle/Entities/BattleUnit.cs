/*
 * Controls one visible soldier. A state machine with Idle, Chase, Fight and Die states drives it,
 * a NavMeshAgent moves it, and a ProjectileLauncher fires for it. ArmyNode creates each unit,
 * calls SetOwner right after spawning to link it to the army and add a follow arrow, and then
 * forwards army state changes through SetStateByArmy. Aiming and targeting pick one random living
 * unit of the target army and keep it until the attack target changes. As the launcher owner, the
 * unit provides projectile speed, a randomised hit point and its army id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Sound;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.View.PvpBattle.States;
using BattleLogic;
using BattleLogic.Model;
using BattleLogic.StateMachine;
using FixedMath;
using UnityEngine;
using UnityEngine.AI;

namespace Assets.CustomAssets.Scripts.View.PvpBattle.Entities
{
    public class BattleUnit : MonoBehaviour, ILauncherOwner
    {
        private ProjectileLauncher _pLauncher;

        [SerializeField]
        public Transform BodyPos;

        [SerializeField]
        protected float BarXOffset = 0f;

        [SerializeField]
        protected float BarYOffset = 2.5f;

        [SerializeField]
        protected float BarXScale = 1f;

        [SerializeField]
        protected float BarYScale = 1f;

        [SerializeField]
        protected float BarZOffset = 0f;

        public Animator Animator { get; private set; }

        /// <summary>
        /// Public, but replaced in Awake by the agent component on this object.
        /// </summary>
        public NavMeshAgent NavMeshAgent;
        [HideInInspector]
        public Vector3 PosInFormation { get; private set; }

        [SerializeField]
        public Transform MovePt;

        [SerializeField]
        public Transform DeadPt;

        public StateMachine<BattleUnit> Fsm { get; private set; }

        private ArmyNode _armyNode;

        private ArmyNode _targetNode;

        void Awake()
        {
            Animator = GetComponent<Animator>();
            NavMeshAgent = GetComponent<NavMeshAgent>();
            _pLauncher = GetComponent<ProjectileLauncher>();
            Fsm = new StateMachine<BattleUnit>(this);
        }

        void OnEnable()
        {

        }

        void OnDisable()
        {
            // The follow arrow was created in SetOwner through SceneUIManager, so it is destroyed
            // here when the unit is disabled.
            if (_battleArrow != null)
            {
                Destroy(_battleArrow);
            }
        }

        private static string SelfArrowName = "Battle_Arrow1";
        private static string OtherArrowName = "Battle_Arrow2";
        // Use this for initialization
        void Start ()
        {
            // Idle, Chase and Fight each allow a transfer to any state through the wildcard; Die
            // is registered without a TransferableStates list.
            Fsm.Register(BattleUnitState.Idle.ToString(), new UnitIdleState()
            {
                TransferableStates = new List<string>() { "*" }
            });
            Fsm.Register(BattleUnitState.Chase.ToString(), new UnitChaseState()
            {
                TransferableStates = new List<string>() {"*"}
            });
            Fsm.Register(BattleUnitState.Fight.ToString(), new UnitFightState()
            {
                TransferableStates = new List<string>() { "*" }
            });
            Fsm.Register(BattleUnitState.Die.ToString(), new UnitDieState());

            // The agent is enabled here, after the states are registered and after SetOwner has
            // already set its speed.
            NavMeshAgent.enabled = true;
        }

        // Update is called once per frame
        void Update () {
            Fsm.Update();

            // Drives the animation blend from the agent's actual velocity, so a stopped agent
            // gives a Speed of 0.
            Animator.SetFloat("Speed", NavMeshAgent.velocity.magnitude);
        }

        private GameObject _battleArrow;

        /// <summary>
        /// Called by ArmyNode right after Instantiate, after Awake and before Start, so the agent
        /// and launcher fields are already set.
        /// </summary>
        public void SetOwner(ArmyNode an, Vector3 formationPos)
        {
            _armyNode = an;
            PosInFormation = formationPos;
            NavMeshAgent.speed = an.Army.Data.Speed;
            // The launcher rate is 60 divided by the army's Cd, for example a Cd of 30 gives 2.
            _pLauncher.Init(this, 60f / an.Army.Data.Cd, 1);

            var label = an.Army.Data.Id + ":" + an.Army.Side;
            var followParam = new FollowParam();
            followParam.Target = gameObject;
            // The own-side arrow is used when the local player's id matches the player for this
            // unit's side; every other unit gets the other arrow.
            if (an.Army.Context.Service.BattleManager.RedPlayer.Uid == PlayerModel.PlayerData.Id && an.Army.Side == BattleSide.Red)
            {
                followParam.uiViewName = SelfArrowName;
            } else if (an.Army.Context.Service.BattleManager.BluePlayer.Uid == PlayerModel.PlayerData.Id && an.Army.Side == BattleSide.Blue)
            {
                followParam.uiViewName = SelfArrowName;
            }
            else
            {
                followParam.uiViewName = OtherArrowName;
            }
            
            followParam.FollowCamera = Camera.main;
            // The arrow follows the unit with the Inspector offsets and scale, seen from the main
            // camera.
            followParam.Offset = new Vector3(BarXOffset, BarYOffset, BarZOffset);
            _battleArrow = SceneUIManager.Instance.AddFollowUI(followParam);
            _battleArrow.transform.localScale = new Vector3(BarXScale, BarYScale, 1f);
        }

        public void StartMove()
        {
            // The movement sound loops while moving; StopMove stops it.
            NavMeshAgent.isStopped = false;
            if (MovePt != null)
            {
                var s = MovePt.GetComponent<AudioSource>();
                if (s != null)
                {
                    s.loop = true;
                    SoundManager.Play3DAudioEffect(s, 0.5f);
                }
            }
        }

        public void StopMove()
        {
            NavMeshAgent.isStopped = true;
            // Clearing velocity stops the unit at once, so the animator's Speed drops to 0 on the
            // next frame.
            NavMeshAgent.velocity = Vector3.zero;
            if (MovePt != null)
            {
                var s = MovePt.GetComponent<AudioSource>();
                if (s != null)
                {
                    s.Stop();
                }
            }
        }

        public void OnDead()
        {
            if (DeadPt != null)
            {
                var s = DeadPt.GetComponent<AudioSource>();
                if (s != null)
                {
                    SoundManager.Play3DAudioEffect(s);
                }
            }
        }

        public void MoveTo(Vector3 centerPos)
        {
            // centerPos is not read here. The destination is this unit's formation offset, turned
            // into world space by the holder's position and rotation that ArmyNode.MoveTo has just
            // set.
            var holder = _armyNode.TargetPosHolder.transform;
            NavMeshAgent.SetDestination(holder.TransformPoint(PosInFormation));
        }

        public void SetStateByArmy(ArmyState state)
        {
            switch (state)
            {
                case ArmyState.Chase:
                    Fsm.ChangeState(BattleUnitState.Chase.ToString(), string.Empty);
                    break;
                case ArmyState.Die:
                    Fsm.ChangeState(BattleUnitState.Die.ToString(), string.Empty);
                    break;
                case ArmyState.Idle:
                    Fsm.ChangeState(BattleUnitState.Idle.ToString(), string.Empty);
                    break;
                case ArmyState.Fight:
                    // The target node is cached before entering Fight, because GetTargetUnit picks
                    // its victims from that node.
                    _targetNode = _armyNode.Army.TargetInfo.Target.ImplRenderer as ArmyNode;
                    Fsm.ChangeState(BattleUnitState.Fight.ToString(), string.Empty);
                    break;
            }
        }

        private Coroutine _curAwCoroutine;
        public void ActivateWeapon(bool isActive)
        {
            if (isActive)
            {
                // A pending delayed activation is stopped first, so repeated calls leave only one
                // coroutine running.
                if (_curAwCoroutine != null)
                {
                    StopCoroutine(_curAwCoroutine);
                }
                _curAwCoroutine = StartCoroutine(_DoActivateWeapon());
            }
            else
            {
                if (_curAwCoroutine != null)
                {
                    StopCoroutine(_curAwCoroutine);
                }
                _pLauncher.Activate(false);
                // Deactivating also stops every coroutine running on the launcher component.
                _pLauncher.StopAllCoroutines();
            }
        }

        private BattleUnit _curTargetUnit;
        public void OnChangeAttackTarget()
        {
            _targetNode = _armyNode.Army.TargetInfo.Target.ImplRenderer as ArmyNode;
            // Clearing the cached unit makes the next GetTargetUnit call choose a new victim from
            // the new target army.
            _curTargetUnit = null;
        }

        public BattleUnit GetTargetUnit()
        {
            // Returns null when there is no target army or that army is dead, which makes
            // AimToTarget do nothing.
            if (_targetNode == null || _targetNode.Army.IsDead)
            {
                return null;
            }
            if (_curTargetUnit == null)
            {
                
                int soldierCn = _targetNode.Units.Count;
                // The choice stays cached until OnChangeAttackTarget clears it, so the unit keeps
                // shooting at the same soldier.
                _curTargetUnit = _targetNode.Units[UnityEngine.Random.Range(0, soldierCn)];
            }
            return _curTargetUnit;
        }

        public void AimToTarget()
        {
            BattleUnit enemy = GetTargetUnit();
            if (enemy == null)
            {
                return;
            }
            if (IsAimed())
            {
                return;
            }
            Quaternion quat = Quaternion.LookRotation(enemy.transform.position - transform.position);
            // The lerp factor is deltaTime times 360 divided by the agent's angular speed modulo
            // 360. For example, at an angular speed of 120 and a deltaTime of 0.02, the unit turns
            // 6% of the remaining angle each frame until it is within 5 degrees.
            transform.rotation = Quaternion.Lerp(transform.rotation, quat, Time.deltaTime * 360 / (NavMeshAgent.angularSpeed % 360));
        }

        private IEnumerator _DoActivateWeapon()
        {
            // A random start delay of 0 to 0.4 seconds per unit, so the units of one army do not
            // begin firing together.
            float delay = UnityEngine.Random.Range(0, 0.4f);
            yield return new WaitForSeconds(delay);
            _pLauncher.Activate(true);
        }

        ///Cleanup
        public void Cleanup()
        {
            Destroy(gameObject);
        }

        public Vector3 GetTarget()
        {
            // Depends on _curTargetUnit, which is set through GetTargetUnit.
            var pos = _curTargetUnit.BodyPos.position;

            //random target pos on target perimeter
            float randomDegree = UnityEngine.Random.Range(0f, 360f);
            // The aim point is moved sideways by 0.7 to 1.0 times the target agent's radius, in a
            // random direction, and raised by up to half the agent's height.
            float randomRadius = UnityEngine.Random.Range(0.7f, 1.0f) * _curTargetUnit.NavMeshAgent.radius;
            pos.x += randomRadius * Mathf.Cos(randomDegree);
            pos.z += randomRadius * Mathf.Sin(randomDegree);
            pos.y += UnityEngine.Random.Range(0, 0.5f * _curTargetUnit.NavMeshAgent.height);
            return pos;
        }

        public float ProjectileSpeed
        {
            get
            {
                return _armyNode.Army.Data.PSpeed;
            }
        }

        public bool IsAimed()
        {
            if (_curTargetUnit == null)
            {
                return false;
            }
            else
            {
                float relationAngle = Vector3.Angle(transform.forward, _curTargetUnit.transform.position - transform.position);

                // Counts as aimed when the angle between the unit's facing and the direction to
                // the target is under 5 degrees.
                if (Mathf.Abs(relationAngle) < 5.0f)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public long Id()
        {
            return _armyNode.Army.ArmyId;
        }
    }
}
