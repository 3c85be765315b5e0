using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Com.Albetro.Cod.Protocol;

namespace Assets.CustomAssets.Scripts.ModelView.Weapon
{
    /// <summary>
    /// The hero whose weapon the window changes.
    /// </summary>
    public class WeaponChangeModelView : WindowModelViewBase
    {
        public ProtoHero CurrentData;

        public override void SetData(object param)
        {
            CurrentData = (ProtoHero)param;
        }
    }
}
