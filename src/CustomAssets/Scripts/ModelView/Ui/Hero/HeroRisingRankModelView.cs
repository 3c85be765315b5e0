/*
 * Stores the ProtoHero passed to SetData in CurrentData for the rank-up window and calls
 * SafePostDataChangeEvent.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Com.Albetro.Cod.Protocol;

namespace CustomAssets.Scripts.ModelView.Ui.Hero
{
    public class HeroRisingRankModelView:WindowModelViewBase
    {
        public ProtoHero CurrentData;
        
        public override void SetData(object param)
        {
            CurrentData = (ProtoHero) param;
            SafePostDataChangeEvent();
        }
    }
}
