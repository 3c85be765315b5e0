/*
 * Loads skill and buff definitions from a data source into static lookup tables once, then creates
 * new skill and buff instances from them on request. Skills are keyed by a number packed from type
 * id and level, and buffs by their own id. Each effect string in a definition becomes one
 * TargetEffectData.
 */
using System.Collections.Generic;
using System.Linq;

using BattleLogic.Abilities;
using BattleLogic.Entities;
using BattleLogic.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using UFramework;

namespace BattleLogic
{
    public class DataManager
    {
        static Dictionary<int, BuffData> BuffMap = null;
        static IDataSource _dataSource;

        public static void Init(IDataSource source)
        {
            // Later calls return at once, so the first source stays in use for every later battle.
            if (_dataSource != null) return;
            
            _dataSource = source;
            SkillMap = new Dictionary<int, BattleLogic.Model.SkillData>();
            
            // The skill table is nested two levels deep, and each inner value becomes its own
            // entry.
            var allSkill = _dataSource.GetGds<GdsPVPSkill>().GetAllItem();
            foreach (var typeToLevelMap in allSkill.Values)
            {
                foreach (var skill in typeToLevelMap.Values)
                {
                    var skillData = new BattleLogic.Model.SkillData
                    {
                        TypeId = skill.TypeId,
                        Level = skill.Level,
                        Cooldown = skill.CoolDown,
                        Trigger = (AbilityTrigger) skill.TriggerCondition,
                        TriggerValue = skill.TriggerValue,
                        TargetEffectList = new List<TargetEffectData>(),
                    };
                    foreach (var effetcJsonString in skill.SkillValue)
                    {
                        skillData.TargetEffectList.Add(new TargetEffectData(effetcJsonString));
                    }
                    
                    // Dictionary.Add throws if two skills pack to the same id.
                    SkillMap.Add(GetSkillId(skillData.TypeId, skillData.Level), skillData);
                }
            }
            
            BuffMap = new Dictionary<int, BattleLogic.Model.BuffData>();
            var allBuff = _dataSource.GetGds<GdsPvpSkillBuff>().GetAllItem();
            foreach(var kvp in allBuff)
            {
                var buff = kvp.Value;
                var buffData = new BuffData
                {
                    Id = buff.Id,
                    Duration = buff.Duration,
                    Interval = buff.Interval,
                    Overlying = buff.Overlying,
                    TargetEffectList = new List<TargetEffectData>()
                };
                foreach (var effetcJsonString in buff.BuffValue)
                {
                    buffData.TargetEffectList.Add(new TargetEffectData(effetcJsonString));
                }
                // A repeated buff id throws here as well.
                BuffMap.Add(buffData.Id, buffData);
            }
        }
        
        

        /// <summary>
        /// 发动型技能
        /// </summary>
        static BattleLogic.Abilities.Skill GetSkill(int id, ArmyEntity owner)
        {
            // An unknown id throws KeyNotFoundException; each call builds a fresh Skill for the
            // owner.
            var skillData = SkillMap[id];
            return new BattleLogic.Abilities.Skill(skillData, owner);
        }
        

        static int GetSkillId(int typeId, int level)
        {
            // Shifts the type id ten bits and adds the level: type 3, level 2 gives 3 * 1024 + 2 =
            // 3074. Ids stay distinct only while the level is below 1024.
            return (typeId << 10) + level;
        }

        public static BattleLogic.Abilities.Skill GetSkill(int typeId, int level, ArmyEntity owner)
        {
            return GetSkill(GetSkillId(typeId, level), owner);
        }

        /// <summary>
        /// 获取buff
        /// </summary>
        public static Buff GetBuff(int id, BattleLogic.Entities.ArmyEntity owner, BattleLogic.Entities.ArmyEntity from)
        {
            // Each call creates a new Buff bound to the owner and to the army that applied it.
            var buffData = BuffMap[id];
            return new Buff(buffData, owner, from);
        }
        static Dictionary<int, SkillData> SkillMap = null;

        public static GdsRestraint GetRestraint()
        {
            // Fetched from the source on every call rather than cached.
            return _dataSource.GetGds<GdsRestraint>();
        }
    }
}
