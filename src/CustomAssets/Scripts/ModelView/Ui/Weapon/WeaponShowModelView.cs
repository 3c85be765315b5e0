using Assets.CustomAssets.Scripts.Foundation.ModelView;

namespace CustomAssets.Scripts.ModelView.Ui.Weapon
{
    /// <summary>
    /// Window model of the weapon list; the list reads the player's weapons itself.
    /// </summary>
    public class WeaponShowModelView : WindowModelViewBase
    {
    }
}
