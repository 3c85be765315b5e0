using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Com.Albetro.Cod.Protocol;
using UFramework;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.ModelView.Ui
{
    public class SoldierInfoModelView : WindowModelViewBase
    {
        public ArmsData CurrentArms;
        public ArmyInfo CurrentProtoData;

        public override void SetData(object param)
        {
            base.SetData(param);
            CurrentArms = (ArmsData)param;

            // CurrentProtoData is created only once, with a count of 0; its ArmsId follows the
            // current arms.
            if(CurrentProtoData == null)
            {
                CurrentProtoData = new ArmyInfo();
                CurrentProtoData.Count = 0;
            }
            CurrentProtoData.ArmsId = CurrentArms.Id;

            SafePostDataChangeEvent();
        }

        /// <summary>
        /// Sets the arms id of the data. The data is built only when none exists
        /// yet.
        /// </summary>
        public void SetarmsId(int id)
        {
            if (CurrentProtoData == null)
            {
                CurrentProtoData = new ArmyInfo();
                CurrentProtoData.Count = 0;
            }
            CurrentProtoData.ArmsId = id;

            SafePostDataChangeEvent();
        }
    }
}
