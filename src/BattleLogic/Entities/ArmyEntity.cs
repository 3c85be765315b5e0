using System;
using System.Collections.Generic;
using BattleLogic.Abilities;
using BattleLogic.AIComponents;
using BattleLogic.Model;
using BattleLogic.StateMachine;
using Com.Albetro.Cod.Protocol;
using FixedMath;

namespace BattleLogic.Entities
{
    /// <summary>
    /// One army of a battle: a hero and its troops. Hp is the troops' total and the troop count
    /// follows it down, one unit for each HpPerUnit lost, the last one counting while any of its
    /// Hp is left.
    /// </summary>
    public class ArmyEntity : Entity
    {
        // The slot grid of the formation scene: rows along x, lines along z, odd (long) lines set
        // back by half a slot. Blue stands on the mirrored rows, facing red.
        private static readonly Fix32 RowSpace = new Fix32(27.9f);
        private static readonly Fix32 LineSpace = new Fix32(24.1f);
        private static readonly Fix32 LongLineShift = 14;

        private readonly int _slot;
        private readonly List<Skill> _skills = new List<Skill>();
        private readonly List<Buff> _buffs = new List<Buff>();
        private AIComponent _ai;

        public ArmyEntity(BattleSide side, PvpArmyConfig config)
        {
            Side = side;
            ArmyId = config.ArmyId;
            Data = new ArmyData(config);
            Formation = new Formation(Data.FormationId);
            _slot = config.Position;
        }

        public BattleSide Side { get; private set; }
        public long ArmyId { get; private set; }
        public ArmyData Data { get; private set; }
        public RuntimeData RtData { get; private set; }
        public ArmyFrameState FrameState { get; private set; }
        public TargetInfo TargetInfo { get; set; }
        public StateMachine<ArmyEntity> Fsm { get; private set; }

        /// <summary>
        /// The troops' formation, by the arms' formation id; the view lays out its units by it.
        /// </summary>
        public Formation Formation { get; private set; }

        public IEntityRenderer<ArmyEntity> ImplRenderer { get; set; }

        public bool IsDead
        {
            get { return RtData.Hp <= 0; }
        }

        /// <summary>
        /// Context must be set first: skills and the AI reach the battle through it.
        /// </summary>
        public void Init()
        {
            RtData = new RuntimeData
            {
                Hp = Data.Size * Data.HpPerUnit,
                Atk = Data.Atk,
                Range = Data.Range,
                Speed = Data.Speed,
                Size = Data.Size,
                TR = Data.TargetRule
            };
            FrameState = new ArmyFrameState();

            var slot = Formation.PositionToVector(_slot);
            if (Side == BattleSide.Blue) slot = Formation.MirrorPosition(slot);
            Fix32 x = RowSpace * slot.Key;
            if (slot.Value % 2 != 0) x -= LongLineShift;
            Position = new Vector3F(x, Fix32.Zero, LineSpace * slot.Value);
            Forward = new Vector3F(Side == BattleSide.Red ? 1 : -1, 0, 0);

            Fsm = new StateMachine<ArmyEntity>(this);
            Register(ArmyState.Idle, new ArmyIdleState(), "*");
            Register(ArmyState.Chase, new ArmyChaseState(), "*");
            Register(ArmyState.Fight, new ArmyFightState(), "*");
            // The dead stay dead.
            Register(ArmyState.Die, new ArmyDieState());
            Fsm.ChangeState(ArmyState.Idle.ToString());

            // The hero's skills, type id to level.
            foreach (var kvp in Data.SkillList)
            {
                _skills.Add(DataManager.GetSkill(kvp.Key, kvp.Value, this));
            }
            _ai = new AIComponent(this);
        }

        private void Register(ArmyState state, State<ArmyEntity> fsmState, params string[] transferable)
        {
            fsmState.TransferableStates = new List<string>(transferable);
            Fsm.Register(state.ToString(), fsmState);
        }

        public bool IsState(ArmyState state)
        {
            return Fsm.CurState.Name == state.ToString();
        }

        public void ChangeState(ArmyState state)
        {
            var before = Fsm.CurState;
            Fsm.ChangeState(state.ToString());
            if (Fsm.CurState != before) BattleHelper.Notify(OnChangeState, state);
        }

        public void BeforeUpdate()
        {
            FrameState.ResetState();
        }

        /// <summary>
        /// Runs after every army has reset its frame state, so the hits that last frame's delayed
        /// effects land now are kept for this frame's triggers.
        /// </summary>
        public void BeforeSkillTrigger()
        {
            FrameState.ApplyAndClearDelayEffect(this);
            SkillTrigger(TriggerFramePosition.FrameBefore);
        }

        public void SkillTrigger(TriggerFramePosition tfp)
        {
            foreach (var skill in _skills) skill.TryToTrigger(tfp);
        }

        public void BuffTrigger()
        {
            // An expired buff removes itself, so the loop runs over a copy.
            foreach (var buff in _buffs.ToArray()) buff.TryToTrigger(TriggerFramePosition.FrameBuff);
        }

        public void Update()
        {
            _ai.Update();
            Fsm.Update();
        }

        public void AddBuff(int id, ArmyEntity from)
        {
            var buff = _buffs.Find(item => item.Data.Id == id);
            if (buff != null) buff.TryToAddOverlying();
            else _buffs.Add(DataManager.GetBuff(id, this, from));
        }

        public void RemoveBuff(Buff buff)
        {
            _buffs.Remove(buff);
        }

        /// <summary>
        /// Attack per unit against the target, with the runtime changes of buffs.
        /// </summary>
        public int GetAtk(ArmyEntity target)
        {
            return RtData.Atk;
        }

        /// <summary>
        /// Strikes the current target: at once, or by a projectile when the army's shots fly
        /// (PSpeed above zero). A target already doomed this frame is not struck, so the strike
        /// waits for a living one.
        /// </summary>
        public bool DoAttack()
        {
            var target = TargetInfo.Target;
            if (target.FrameState.IsDead) return false;

            Forward = (target.Position - Position).Normalized;
            if (Data.PSpeed > 0)
            {
                var projectile = new Projectile();
                projectile.Fire(this, target, Data.PSpeed);
                Context.Service.BattleManager.AddProjectile(projectile);
            }
            else
            {
                CalculateAttackDamage(new AttackData(this, target));
            }
            return true;
        }

        /// <summary>
        /// Strikes land at once or fly on as projectiles, so leaving a fight has nothing to cancel.
        /// </summary>
        public void StopAttack()
        {
        }

        public void ChangeTargetInFight(ref ArmyEntity curTarget)
        {
            curTarget = TargetInfo.Target;
            BattleHelper.Notify(OnChangeAttackTarget);
        }

        public void CalculateAttackDamage(AttackData data)
        {
            BattleHelper.ApplyDamage(BattleHelper.CalculateDamage(data), this, data.Target);
        }

        /// <summary>
        /// One step of Speed units a second toward the target.
        /// </summary>
        public void SimpleMove()
        {
            Forward = (TargetInfo.Target.Position - Position).Normalized;
            Position += Forward * (RtData.Speed * Timer.LogicDelta);
        }

        public void TakeDamage(Fix32 damage)
        {
            if ((int)damage <= 0) return;

            var before = RtData.Size;
            RtData.Hp = Math.Max(0, RtData.Hp - (int)damage);
            RtData.Size = UnitsLeft(RtData.Hp);
            BattleHelper.Notify(OnTakeDamage, before - RtData.Size);
            if (IsDead) ChangeState(ArmyState.Die);
        }

        /// <summary>
        /// Units that damage would kill on top of what is already queued this frame.
        /// </summary>
        public int TestKill(Fix32 queued, Fix32 damage)
        {
            return UnitsLeft(RtData.Hp - (int)queued) - UnitsLeft(RtData.Hp - (int)(queued + damage));
        }

        private int UnitsLeft(int hp)
        {
            if (hp <= 0) return 0;
            return (hp + Data.HpPerUnit - 1) / Data.HpPerUnit;
        }
    }
}
