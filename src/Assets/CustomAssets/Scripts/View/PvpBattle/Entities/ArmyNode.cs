/*
 * Renders one logical ArmyEntity as a group of BattleUnit soldiers. After Bind subscribes to the
 * army's events, Start spawns one unit per formation slot, one unit per frame, and then sets
 * Initialized, which the field view waits on. Each frame, the node copies the army's logical
 * position and facing. Movement is done by placing TargetPosHolder and having every unit head to
 * its own slot relative to it. Damage removes units in proportion to the army's remaining size.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using BattleLogic;
using BattleLogic.Entities;
using BattleLogic.Model;
using FixedMath;
using Google.Protobuf.Collections;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.View.PvpBattle.Entities
{
    public class ArmyNode : MonoBehaviour, IEntityRenderer<ArmyEntity> {

        /// <summary>
        /// Raised after damage with the logical dead count and the army's side.
        /// </summary>
        public static Action<int, BattleSide> OnSoliderDead;

        public List<BattleUnit> Units { get; private set; }

        public bool Initialized { get; private set; }

        public ArmyEntity Army { get; private set; }

        /// <summary>
        /// Sits beside the node under the same holder, not under the node itself, so moving it does
        /// not move the node.
        /// </summary>
        public GameObject TargetPosHolder { get; private set; }

        /// <summary>
        /// Soldiers represented by one visible unit, fixed at spawn time, for example 100 soldiers
        /// over 20 slots gives 5.
        /// </summary>
        private float _visiualUnitFactor;

        private List<Vector3> _posInFormation;

        /// <summary>
        /// These public fields mirror the army's current state, data and runtime data each frame,
        /// for viewing in the Inspector.
        /// </summary>
        public string As;
        public ArmyData df;
        public RuntimeData rt;

        void Awake()
        {
            Units = new List<BattleUnit>();
            _posInFormation = new List<Vector3>();
            Initialized = false;

            TargetPosHolder = new GameObject("TargetPosHolder");
            // The true argument keeps the world position while re-parenting it under the node's
            // holder.
            TargetPosHolder.transform.SetParent(transform.parent, true);
        }
        // Use this for initialization
        void Start ()
        {
            // Bind must already have set Army, because InitUnits reads Army's formation and size.
            StartCoroutine(InitUnits());
        }

        // Update is called once per frame
        void Update () {
            //Debug
            transform.position = new Vector3(Army.Position.x, Army.Position.y, Army.Position.z);
            transform.forward = new Vector3(Army.Forward.x, Army.Forward.y, Army.Forward.z);
            this.As = Army.Fsm.CurState.Name;
            this.df = Army.Data;
            this.rt = Army.RtData;

           
            if (Army.TargetInfo != null && Army.TargetInfo.Target != null)
            {
                // The target's renderer is expected to be an ArmyNode; its parent name is the
                // side-hyphen-id holder name given by BattleFieldView.
                this.curTargetName = ((Army.TargetInfo.Target.ImplRenderer) as ArmyNode).transform.parent.name;
            }
            else
            {
                this.curTargetName = "xxx";
            }
        }

        private void InitUnitsFormation()
        {

            var formation = Army.Formation;
            var gdsFormationList = GdsManager.Instance.GetGds<GdsFormationList>();
            // Both MaxSize and VSize are set to the configured slot count, so every slot gets a
            // unit.
            formation.MaxSize = (int)gdsFormationList.GetItemById(formation.Id).Count;
            formation.VSize = formation.MaxSize;

            _posInFormation = new List<Vector3>();

            // The table holds x and z pairs, one per slot. With VSize 3, indices 0 to 5 are read
            // into three points, each with y set to 0.
            RepeatedField<float> table = gdsFormationList.GetPositions(formation.Id, formation.VSize);

            for (int i = 0; i < 2 * formation.VSize; i += 2)
            {
                _posInFormation.Add(new Vector3(table[i], 0, table[i + 1]));
            }
        }

        public string curTargetName;

        private IEnumerator InitUnits()
        {
            InitUnitsFormation();

            var configData = GdsManager.Instance.GetGds<GdsArmsData>();
            int unitCount = Army.RtData.Size;
            var formation = Army.Formation;
            // Float division, for example a Size of 100 over a VSize of 20 gives 5.0, which
            // OnTakeDamage uses later.
            _visiualUnitFactor = unitCount * 1f / formation.VSize;
            
            // The prefab path is built from the arm's configured model name plus the _pvp suffix.
            var prefab = Resources.Load("Prefabs/PvpBattle/Units/" + configData.GetItemById(Army.Data.Id).ModelName+"_pvp") as GameObject;
            for (int i = 0; i < formation.VSize;i++)
            {
                Vector3 localPos = _posInFormation[i];
                Quaternion rotation = transform.rotation;
                // Units are placed at their formation slot in world space, but they are parented
                // to the holder and not to this node, so the node's per-frame moves do not carry
                // them.
                var go = Instantiate(prefab, transform.TransformPoint(localPos), rotation, transform.parent);

                var u = go.GetComponent<BattleUnit>();
                u.SetOwner(this, localPos);
                Units.Add(u);

                // Spawns one unit per frame; Initialized turns true only after the last slot has
                // been filled.
                yield return null;
            }
            Initialized = true;
        }

        public void MoveTo(Vector3 pos)
        {
            var holder = TargetPosHolder.transform;
            holder.position = pos;
            // The holder faces from the node toward the destination, so every unit's slot offset
            // is applied relative to the direction of travel.
            holder.rotation = Quaternion.LookRotation(pos - transform.position);

            foreach (var unit in Units)
            {
                unit.MoveTo(pos);
            }
        }

        /// <summary>
        /// Runs on InvokeRepeating and stops itself as soon as the army or its chase target is
        /// gone.
        /// </summary>
        private void DoChase()
        {
            if (Army == null ||
                Army.TargetInfo == null ||
                Army.TargetInfo.Target == null)
            {
                CancelInvoke("DoChase");
                return;
            }
            Vector3F targetPos = Army.TargetInfo.Target.Position;
            var pos = new Vector3((float)targetPos.x, (float)targetPos.y, (float)targetPos.z);
            MoveTo(pos);
        }

        private void StartChaseTarget()
        {
            CancelInvoke("DoChase");
            // The earlier cancel keeps a single repeating chase running; it starts at once and
            // repeats every 0.5 seconds.
            InvokeRepeating("DoChase", 0, 0.5f);
        }

        public void OnChangeState(ArmyState toState)
        {
            foreach (var unit in Units)
            {
                unit.SetStateByArmy(toState);
            }
            if (toState == ArmyState.Chase)
            {
                StartChaseTarget();
            }
        }

        public void OnTakeDamage(int nDeadOfLogic)
        {
            // Units that should still be visible are the army size divided by the factor, rounded
            // up. For example, with 20 units, a size of 60 and a factor of 5, 12 stay visible and
            // 8 die. Negative results are clamped to 0.
            int nDead = Units.Count - Mathf.CeilToInt(Army.RtData.Size / _visiualUnitFactor);
            nDead = Mathf.Max(0, nDead);

            // After the shuffle, the dying units are taken from the front of the list, so it is
            // random which soldiers fall.
            Units.Shuffle();
            for (int i = 0; i < nDead; i++)
            {
                Units[i].SetStateByArmy(ArmyState.Die);
            }

            // The dead units are removed from Units, so later counts and target picks see only the
            // living ones.
            Units.RemoveRange(0, nDead);

            Utility.SafePostEvent(OnSoliderDead, nDeadOfLogic, Army.Side);
        }

        public void OnEnterBattle()
        {
            
        }

        public void OnRelease()
        {
            
        }

        public void Bind(ArmyEntity army)
        {
            Army = army;

            army.OnTakeDamage += OnTakeDamage;
            army.OnChangeState += OnChangeState;
            army.OnChangeAttackTarget += OnChangeAttackTarget;
            army.OnEnterBattle += OnEnterBattle;
            army.OnRelease += OnRelease;
            army.OnChangeChaseTarget += OnChangeChaseTarget;
            // Lets logic-side code and other nodes get from the ArmyEntity back to this renderer,
            // for example BattleUnit finding its target's units.
            army.ImplRenderer = this;
            _currentHp = army.RtData.Size;
        }

        private int _currentHp;

        public void OnChangeChaseTarget()
        {
            StartChaseTarget();
        }

        public void OnChangeAttackTarget()
        {
            foreach (var unit in Units)
            {
                unit.OnChangeAttackTarget();
            }
        }
    }
}
