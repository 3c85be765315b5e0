/*
 * Wraps one PlayerSkill for a skill icon. SetData stores it, and most properties then read the
 * skill's current values on each access.
 */
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Foundation.ModelView;

namespace Assets.CustomAssets.Scripts.ModelView.Ui 
{
    public class IconSkillBaseModelView : ModelViewBase
    {
        private PlayerSkill _playerSkill;
        
        public PlayerSkill PlayerSkill
        {
            get { return _playerSkill; }
        }
        
        public int SkillId
        {
            get { return PlayerSkill.Id; }
        }

        public string SkillName
        {
            get { return PlayerSkill.Name; }
        }

        public int SkillCount
        {
            get { return PlayerSkill.SkillCount; }
        }

        /// <summary>
        /// Copied from the skill once in SetData, so if the skill's HeroId changes later this keeps
        /// the old value, unlike the other properties.
        /// </summary>
        private int _heroId;
        public int HeroId
        {
            get { return _heroId; }
        }
        
        /// <summary>
        /// 技能还有一段时间开始冷却
        /// </summary>
        public float SkillColdingTime
        {
            get { return _playerSkill.ColdingTime; }
        }

        /// <summary>
        /// Must run before any skill property is read, because those properties dereference the
        /// stored skill.
        /// </summary>
        public virtual void SetData(PlayerSkill ps)
        {
            _playerSkill = ps;
            _heroId = ps.HeroId;
            SafePostDataChangeEvent();
        }
    }
}
