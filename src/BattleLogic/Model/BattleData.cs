/*
 * Holds the plain data records for battle units. ArmyData copies an army's stats, either from
 * another ArmyData or from a PvpArmyConfig message plus game data tables. AttackData records one
 * hit from a source to a target at the moment it is created. Formation works out a grid's size and
 * centre anchor from column and row spacing, and packs a grid cell into a single int.
 * TargetEffectData parses '#'-separated text into four fields. TargetRuleData finds a hero's
 * targeting and movement rules through two chained table lookups.
 */
using System;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using BattleLogic.Entities;
using BattleLogic.MathUtil;
using Com.Albetro.Cod.Protocol;
using Google.Protobuf.Collections;

namespace BattleLogic.Model
{

    [Serializable]
    public sealed class RuntimeData
    {
        public int Hp;
        public int Atk;
        public int Range;
        public int Speed;
        public int Kill;
        public int Size;
        public TargetRuleData TR;
    }

    /// <summary>
    /// 兵种数据
    /// </summary>
    [Serializable]
    public sealed class ArmyData
    {
        public Arm Arm;
        public AttackType AT;
        public int Atk;
        public int Cd;
        public int HpPerUnit;
        public int Id;
        public string Name;
        public int Range;
        public int Size;
        public int Speed;
        public ArmyTargetType Type;

        public int HeroId;
        public MapField<int, int> SkillList;
        /// <summary>
        /// 阵型Id
        /// </summary>
        public int FormationId;
        /// <summary>
        /// 进场速度
        /// </summary>
        public int PSpeed;
        /// <summary>
        /// 攻击目标优先级
        /// </summary>
        public TargetRuleData TargetRule;

        public int DamageType;
        public int ArmorType;


        public ArmyData()
        {
        }

        /// <summary>
        /// Copies every field. SkillList is cloned so the two maps change independently, while
        /// TargetRule ends up as the same TargetRuleData instance as the source's. A null
        /// o.SkillList makes this throw.
        /// </summary>
        public ArmyData(ArmyData o)
        {
            Id = o.Id;
            Name = o.Name;
            Arm = o.Arm;
            AT = o.AT;
            Atk = o.Atk;
            Size = o.Size;
            HpPerUnit = o.HpPerUnit;
            Speed = o.Speed;
            Cd = o.Cd;
            Range = o.Range;
            Type = o.Type;
            HeroId = o.HeroId;
            SkillList = o.SkillList.Clone();
            FormationId = o.FormationId;
            PSpeed = o.PSpeed;
            TargetRule = o.TargetRule;
            DamageType = o.DamageType;
            ArmorType = o.ArmorType;
        }

        /// <summary>
        /// Fills fields straight from the config message except Type, which comes from the arms
        /// table row for Id. That row must exist, or reading Type fails. TargetRule triggers two
        /// more table lookups through HeroId.
        /// </summary>
        public ArmyData(PvpArmyConfig data)
        {
            Id = data.ArmyConfigId;
            Name = data.Name;
            Arm = (Arm)data.Arm;
            AT = (AttackType)data.AT;
            Atk = data.Atk;
            Size = data.Size;
            HpPerUnit = data.HpPerUnit;
            Speed = data.Speed;
            Cd = data.Cd;
            Range = data.Range;
            HeroId = data.HeroConfigId;
            var armsData = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(Id);
            Type = (ArmyTargetType)armsData.Type;
            SkillList = data.HeroSkill.Clone();
            FormationId = data.FormationId;
            PSpeed = data.PSpeed;
            TargetRule = new TargetRuleData(HeroId);
            DamageType = data.DamageType;
            ArmorType = data.ArmorType;
        }
    }

    [Serializable]
    public class AttackData
    {
        /// <summary>
        /// 实际汇报伤害值
        /// </summary>
        public int Atk;
        public int Size;
        /// <summary>
        /// 伤害类型
        /// </summary>
        public int DamageType;

        public ArmyEntity Source;
        public ArmyEntity Target;

        public AttackData()
        {
        }

        /// <summary>
        /// Records the values at construction. Atk is the source's damage against this particular
        /// target and Size is the source's current runtime size, so later changes to either entity
        /// leave this record unchanged.
        /// </summary>
        public AttackData(ArmyEntity source, ArmyEntity target)
        {
            Atk = source.GetAtk(target);
            Size = source.RtData.Size;
            DamageType = source.Data.DamageType;
            Source = source;
            Target = target;
        }
    }

    public sealed class BuffData
    {
        public int Id;
        public int Duration;
        public int Interval;
        public int Overlying;
        public List<TargetEffectData> TargetEffectList;
    }

    /// <summary>
    /// 阵型
    /// </summary>
    public sealed class Formation
    {
        public int Id;
        public int VSize;
        public float ColSpace = 3f;
        public float Width;
        public float RowSpace = 3f;
        public float Height;
        public int NumOfLine = 3;
        public int MaxSize = 3;
        public Vector2 Anchor;


        public Formation()
        {
        }

        /// <summary>
        /// Uses a fixed 30 by 27 frame and puts the anchor at the centre of the top-left cell. With
        /// the default spacing of 3, x is -15 + 1.5 = -13.5 and y is 13.5 - 1.5 = 12.
        /// </summary>
        public Formation(int fId)
        {
            Id = fId;
            Width = 30;
            Height = 27;
            Anchor.x = -Width / 2 + ColSpace / 2;
            Anchor.y = Height / 2 - RowSpace / 2;
        }

        /// <summary>
        /// Copies only spacing and limits. Id is not copied, and Width, Height and Anchor stay zero
        /// until Init recomputes them.
        /// </summary>
        public Formation(Formation o)
        {
            ColSpace = o.ColSpace;
            RowSpace = o.RowSpace;
            NumOfLine = o.NumOfLine;
            MaxSize = o.MaxSize;
        }

        /// <summary>
        /// 固定阵型1,3为长线, 0,2为短线
        /// </summary>
        private static readonly List<int> LongLine = new List<int>{1,3 };

        /// <summary>
        /// 行列转换成position
        /// </summary>
        public static int VectorToPosition(int row, int line)
        {
            return row * 1000 + line;
        }

        /// <summary>
        /// position转换成行列
        /// </summary>
        public static KeyValuePair<int, int> PositionToVector(int position)
        {
            // Reverses VectorToPosition with integer division and remainder, so 5002 yields (5,
            // 2).
            var res = new KeyValuePair<int, int>(position / 1000, position % 1000);
            return res;
        }

        public static KeyValuePair<int, int> MirrorPosition(KeyValuePair<int,int> original)
        {
            var row = original.Key;
            var line = original.Value;
            var row2 = LongLine.Contains(line) ? 12 - row : 11 - row;
            var res = new KeyValuePair<int, int>(row2, line);
            return res;
        }

        public void Init(int size)
        {
            // Caps the visible count at MaxSize. With the defaults and size 5, VSize is 3, Width
            // is 9, Height is 3 * ceil(3/3) = 3 and Anchor is (-4.5 + 1.5, 1.5 - 1.5) = (-3, 0).
            VSize = Mathf.Min(size, MaxSize);
            Width = ColSpace * NumOfLine;
            Height = RowSpace * Mathf.CeilToInt(VSize * 1.0f / NumOfLine);
            Anchor.x = -Width / 2 + ColSpace / 2;
            Anchor.y = Height / 2 - RowSpace / 2;
        }
    }

    public sealed class SkillData
    {
        public int TypeId;
        public int Level;
        public int Cooldown;
        public AbilityTrigger Trigger;
        public int TriggerValue;
        public List<TargetEffectData> TargetEffectList;


    }

    public class TargetEffectData
    {
        public AbilityTarget Target;
        public int TargetValue;
        public AbilityEffect Effect;
        public int EffectValue;
        /// <summary>
        /// Expects text such as "1#2#3#4" in the order target, target value, effect, effect value.
        /// Empty pieces are dropped before counting, and any count other than four leaves every
        /// field at its default. A non-numeric piece makes Convert.ToInt32 throw.
        /// </summary>
        public TargetEffectData(string rawData)
        {
            string[] args = rawData.Split(new char[]
            {
            '#'
            }, System.StringSplitOptions.RemoveEmptyEntries);
            if (args.Length != 4) return;
            Target = (AbilityTarget)Convert.ToInt32(args[0]);
            TargetValue = Convert.ToInt32(args[1]);
            Effect = (AbilityEffect)Convert.ToInt32(args[2]);
            EffectValue = Convert.ToInt32(args[3]);
        }
    }

    [Serializable]
    public sealed class TargetRuleData
    {
        public TargetRuleTarget Target;
        public TargetRuleMove Move;


        /// <summary>
        /// Looks up the hero row, then its AI row through HeroAIId. AIId1 becomes the target rule
        /// and AIId2 the move rule, and both rows must exist.
        /// </summary>
        public TargetRuleData(int heroId)
        {
            var sData = GdsManager.Instance.GetGds<GdsHeroList>().GetItemById(heroId);
            var rData = GdsManager.Instance.GetGds<GdsHeroAI>().GetItemById(sData.HeroAIId);
            Target = (TargetRuleTarget) rData.AIId1;
            Move = (TargetRuleMove) rData.AIId2;
        }
    }
}
