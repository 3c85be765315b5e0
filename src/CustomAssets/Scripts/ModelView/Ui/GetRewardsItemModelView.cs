/*
 * Holds the RewardInfo list shown by the rewards window, set through SetData.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Com.Albetro.Cod.Protocol;
using Google.Protobuf.Collections;
using UnityEngine;

namespace CustomAssets.Scripts.ModelView.Ui
{
    public class GetRewardsItemModelView : WindowModelViewBase
    {
        public RepeatedField<RewardInfo> RewardList;

        public override void SetData(object param)
        {
            base.SetData(param);
            // A null parameter keeps the previous RewardList, but the change is still posted
            // below.
            if (param != null)
            {
                RewardList = (RepeatedField<RewardInfo>)param;
            }
            SafePostDataChangeEvent();
        }
    }
}
