using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Com.Albetro.Cod.Protocol;

namespace Assets.CustomAssets.Scripts.ModelView.Ui.Weapon
{
    /// <summary>
    /// The weapon whose details the window shows.
    /// </summary>
    public class WeaponSelectModelView : WindowModelViewBase
    {
        public WeaponInfo CurrentData;

        public override void SetData(object param)
        {
            CurrentData = (WeaponInfo)param;
        }
    }
}
