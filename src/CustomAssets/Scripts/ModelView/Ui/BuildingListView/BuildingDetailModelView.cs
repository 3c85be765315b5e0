/*
 * Holds the building and BuildingDetailType for the building detail window. SetData unpacks a
 * BuildingDetailData. While enabled, the view listens to the static
 * BuildingBaseModelView.BuildingInfoChangeAction so it can refresh.
 */
using System;
using Assets.CustomAssets.Scripts.ModelView.Building;

namespace CustomAssets.Scripts.ModelView.Ui.BuildingListView
{
    public class BuildingDetailData
    {
        public BuildingBaseModelView Bbmv;
        public BuildingDetailType Type;
    }
    public class BuildingDetailModelView : Assets.CustomAssets.Scripts.Foundation.ModelView.WindowModelViewBase
    {
        public BuildingBaseModelView Data;
        public BuildingDetailType CurrentType;
       
        public override void SetData(object param)
        {
            base.SetData(param);
            var paramData = (BuildingDetailData)param;
            Data = paramData.Bbmv;
            CurrentType = paramData.Type;
            SafePostDataChangeEvent(); 
        }
        protected override void OnEnable()
        {

            base.OnEnable();
            
     
            BuildingBaseModelView.BuildingInfoChangeAction += BuildingInfoChangeAction;
        }

        /// <summary>
        /// Removes the handler added in OnEnable, so a disabled view no longer receives building
        /// changes.
        /// </summary>
        protected void OnDisable()
        {

            BuildingBaseModelView.BuildingInfoChangeAction -= BuildingInfoChangeAction;
        }

        /// <summary>
        /// Replaces Data only when the changed building has the same Id, yet posts the change event
        /// for every notification.
        /// </summary>
        private void BuildingInfoChangeAction(BuildingBaseModelView obj)
        {
            if (obj.Id == Data.Id)
            {
                Data = obj;
            }
            SafePostDataChangeEvent();
        }
    }
}
