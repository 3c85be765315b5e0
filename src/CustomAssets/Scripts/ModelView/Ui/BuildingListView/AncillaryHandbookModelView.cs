/*
 * Window model view with no members beyond WindowModelViewBase's.
 */
using Com.Albetro.Cod.Protocol;
using UFramework;
using UnityEngine.Events;

namespace CustomAssets.Scripts.ModelView.Ui.BuildingListView
{
    public class AncillaryHandbookModelView:Assets.CustomAssets.Scripts.Foundation.ModelView.WindowModelViewBase
    {
        
    }
}
