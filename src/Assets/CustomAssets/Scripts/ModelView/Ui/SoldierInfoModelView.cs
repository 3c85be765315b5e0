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

            // CurrentProtoData is created only once, with a count of 0, so later arms keep the
            // first ArmsId.
            if(CurrentProtoData == null)
            {
                CurrentProtoData = new ArmyInfo();
                CurrentProtoData.ArmsId = CurrentArms.Id;
                CurrentProtoData.Count = 0;
            }

            SafePostDataChangeEvent();
        }

        /// <summary>
        /// The id argument is not used. The data is built from CurrentArms only when none exists
        /// yet.
        /// </summary>
        public void SetarmsId(int id)
        {
            if (CurrentProtoData == null)
            {
                CurrentProtoData = new ArmyInfo();
                CurrentProtoData.ArmsId = CurrentArms.Id;
                CurrentProtoData.Count = 0;
            }

            SafePostDataChangeEvent();
        }
    }
}
