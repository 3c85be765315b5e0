/*
 * Stores the ProtoHero passed to SetData in Data for the experience-item window and calls
 * SafePostDataChangeEvent.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Com.Albetro.Cod.Protocol;

namespace CustomAssets.Scripts.ModelView.Ui.Hero
{
    public class HeroUseExpItemModelView : WindowModelViewBase
    {
        public ProtoHero Data;
        public override void SetData(object param)
        {
            base.SetData(param);
            Data =(ProtoHero)param;
            SafePostDataChangeEvent();
        }
    }
}
