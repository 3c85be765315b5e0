/*
 * Model view that exposes a building id, set in the Unity inspector, through the read-only
 * BuildingId property.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.ModelView.PveHomeBuilding
{
    public class PveHomeBuildingModelView : ModelViewBase
    {
        [SerializeField] protected int BuildingIdValue;

        public int BuildingId
        {
            get { return BuildingIdValue; }
        }
    }
}
