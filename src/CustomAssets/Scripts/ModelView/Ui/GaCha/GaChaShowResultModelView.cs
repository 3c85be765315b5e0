/*
 * Carries the data for the draw result window. This is a RewardInfo list, a ShowType, AgainDiamond
 * and AgainText values, and a ReqItemLottery, all packed in GaChaShowResultData.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Com.Albetro.Cod.Protocol;
using Google.Protobuf.Collections;

namespace CustomAssets.Scripts.ModelView.Ui.GaCha
{
    public class GaChaShowResultData
    {
        /// <summary>
        /// 0 抽卡结果界面，1涂鸦墙翻牌奖励界面
        /// </summary>
        public int ShowType;

        public RepeatedField<RewardInfo> LotterList;

        public int AgainDiamond;

        public string AgainText;

        public ReqItemLottery Rhl;
    }
    
    public class GaChaShowResultModelView : WindowModelViewBase
    {
        public GaChaShowResultData ResultData;

        public override void SetData(object param)
        {
            // A null parameter returns at once: ResultData and the base state stay untouched and
            // no change is posted.
            if (param == null)
            {
                return;
            }
            ResultData = (GaChaShowResultData)param;
            SafePostDataChangeEvent();
        }

    }
}
