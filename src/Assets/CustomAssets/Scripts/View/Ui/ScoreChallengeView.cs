/*
 * Pairs a ScoreChallengeRecordRect with a ScoreChallengeRect under one object, which
 * ResultScoreView shows or hides as a whole.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.ModelView.Ui;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.View.Ui
{
    public class ScoreChallengeView : MonoBehaviour
    {
        [SerializeField] protected ScoreChallengeRecordRect RecoreRect;
        [SerializeField] protected ScoreChallengeRect ChallengeRect;

    }
}
