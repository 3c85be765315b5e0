/*
 * Bundles a HeroTalent config entry, its TalentType and the hero into HeroStudyData for the study
 * popup. SetData casts the parameter, stores it in Data and posts the change.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Com.Albetro.Cod.Protocol;
using UFramework;

namespace CustomAssets.Scripts.ModelView.Ui.Hero
{
    public class HeroStudyData
    {
        public UFramework.HeroTalent GdsData;
        public TalentType SkillType;
        public ProtoHero HeroData;
    }
    public class HeroStudyPopupModelView : WindowModelViewBase
    {
        public HeroStudyData Data;
        public override void SetData(object param)
        {
            base.SetData(param);
            Data = (HeroStudyData) param;
            SafePostDataChangeEvent();
        }
    }
}
