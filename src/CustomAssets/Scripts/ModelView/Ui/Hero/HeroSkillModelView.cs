/*
 * Passes a HeroSkillParam, made of a hero and a skill position, to the hero skill window. SetData
 * casts it, stores it and calls SafePostDataChangeEvent.
 */
using System.Security.Policy;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Com.Albetro.Cod.Protocol;

namespace CustomAssets.Scripts.ModelView.Ui.Hero
{
    public class HeroSkillParam
    {
        public ProtoHero HeroData;
        public int SkillPos;
    }
    public class HeroSkillModelView : WindowModelViewBase
    {
        public HeroSkillParam CurrentData;
        public override void SetData(object param)
        {
            base.SetData(param);
            CurrentData = (HeroSkillParam) param;
            SafePostDataChangeEvent();
        }
    }
}
