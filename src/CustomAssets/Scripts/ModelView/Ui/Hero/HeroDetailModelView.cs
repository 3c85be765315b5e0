/*
 * Keeps the hero shown in the hero detail window. Setting CurrentHeroData always calls
 * SafePostDataChangeEvent, even when the same hero is set again.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Model.Player;
using Com.Albetro.Cod.Protocol;
using UFramework;

namespace CustomAssets.Scripts.ModelView.Ui.Hero
{
    public class HeroDetailModelView : WindowModelViewBase
    {
        private ProtoHero _currentHeroData;
        public ProtoHero CurrentHeroData
        {
            get
            {
                return _currentHeroData;
            }
            set
            {
                _currentHeroData = value;
                SafePostDataChangeEvent();
            }
        }
        public override void SetData(object param)
        {
          
            base.SetData(param);
            var tempData = (ProtoHero) param;
            if (tempData == null)
            {
                return;
            }
            // Uses only the passed hero's KeyId and stores what
            // PlayerModel.PlayerData.GetHeroDataByKeyId returns, not the passed object.
            CurrentHeroData = PlayerModel.PlayerData.GetHeroDataByKeyId(tempData.KeyId);
        }
    }
}
