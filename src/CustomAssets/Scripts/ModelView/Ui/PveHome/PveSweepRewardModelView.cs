/*
 * Serves a reward popup: CommonRewardData bundles a title, the reward list, and one button's label
 * and action. A null parameter keeps the previous data, but a change event is still posted.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Com.Albetro.Cod.Protocol;
using Google.Protobuf.Collections;
using System;

namespace CustomAssets.Scripts.ModelView.Ui.PveHome
{
    public class CommonRewardData
    {
        public string Title;
        public RepeatedField<RewardInfo> List;
        public Action Btn1Action;
        public string Btn1TextValue;
    }
    public class PveSweepRewardModelView : WindowModelViewBase
    {
        public CommonRewardData ComData;

        public override void SetData(object param)
        {
            base.SetData(param);
            if(param != null)
            {
                ComData=(CommonRewardData) param;
            }
            SafePostDataChangeEvent();
        }
    }
}
