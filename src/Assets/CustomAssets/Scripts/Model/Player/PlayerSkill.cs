/*
 * A hero skill entry that stores only the skill id, a count and a hero id. Name and cooldown are
 * read from the HeroSkill game data row for Id.
 */
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.Player
{
    public class PlayerSkill
    {
        public int HeroId = 10101;
        public int Id;
        public int SkillCount;

        public string Name
        {
            get
            {
                return HeroSkill.Name;
            }
        }

        public HeroSkill HeroSkill
        {
            get
            {
                // Looked up in the table on every read, not cached, so Name and ColdingTime each
                // do a fresh lookup.
                return GdsManager.Instance.GetGds<GdsHeroSkill>().GetItemById(Id);
            }
        }

        public float ColdingTime
        {
            get
            {
                return HeroSkill.CoolDown;
            }
        }
    }
}
