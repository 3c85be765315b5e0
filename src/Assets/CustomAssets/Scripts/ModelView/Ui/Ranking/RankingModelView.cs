/*
 * Holds the ranking window's state: the player's own entries for three rankings, the currently
 * selected entry, and one list per ranking. All of these are public fields with no logic in this
 * class.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using System.Collections.Generic;
using Com.Albetro.Cod.Protocol;

namespace Assets.CustomAssets.Scripts.ModelView.Ui.Ranking
{
    public class RankingModelView : WindowModelViewBase
    {
        public RankingProtoInfo MyForceRankInfo;
        public RankingProtoInfo MyStarRankInfo;
        public RankingProtoInfo MyThreeTopRankInfo;
        public RankingProtoInfo SelectRankInfo;
        public List<RankingProtoInfo> ForceList=new List<RankingProtoInfo>();
        public List<RankingProtoInfo> StarList=new List<RankingProtoInfo>();
        public List<RankingProtoInfo> TopList=new List<RankingProtoInfo>();
    }
}
