/*
 * Gives the command center building its own type, adding nothing to BuildingBaseModelView.
 */
using Assets.CustomAssets.Scripts.ModelView.Building;

namespace Assets.CustomAssets.Scripts.ModelView.CityBuilding
{
    public class CommandCenterBuildingModelView : BuildingBaseModelView
    {
    }
}
