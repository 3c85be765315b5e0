/*
 * Computes how many soldiers can be trained when the production window opens. SetData stores the
 * opening building and arms type, asks ArmyManager for the queue capacity of that building's type
 * and level, and then posts a change event.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.ModelView.Building;
using Com.Albetro.Cod.Protocol;
using UFramework;

namespace Assets.CustomAssets.Scripts.ModelView.Ui
{
    public class SoldierOpenData
    {
        public BuildingBaseModelView BBmv;
        public ArmsType CurrentArmsType;
    }
    public class SoldierProductionModelView : WindowModelViewBase
    {
        public SoldierOpenData CurrentOpenData;
        public int CanTrainNum;
        public override void SetData(object param)
        {
            base.SetData(param);
            CurrentOpenData = (SoldierOpenData)param;

            // Computed once per SetData call, so a later building level change shows only after
            // SetData runs again.
            CanTrainNum = ArmyManager.GetArmyQueueCapcityFromBuildingTypeId(PlayerModel.PlayerData, CurrentOpenData.BBmv.BuildingTypeId, CurrentOpenData.BBmv.Level);

            SafePostDataChangeEvent();
        }
    }
}
