using Assets.CustomAssets.Scripts.Foundation.ModelView;

namespace Assets.CustomAssets.Scripts.ModelView.Weapon
{
    /// <summary>
    /// Model view of one weapon cell; the cell gets its weapon through SetData.
    /// </summary>
    public class WeaponCellModelView : WindowModelViewBase
    {
    }
}
