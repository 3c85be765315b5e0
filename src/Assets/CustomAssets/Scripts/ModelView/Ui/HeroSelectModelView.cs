/*
 * Window model view with no members beyond those of WindowModelViewBase.
 */
using Assets.CustomAssets.Scripts.Model.Player;
using UnityEngine.Events;

namespace Assets.CustomAssets.Scripts.ModelView.Ui
{
    public class HeroSelectModelView : Assets.CustomAssets.Scripts.Foundation.ModelView.WindowModelViewBase
    {
       
    }
}
