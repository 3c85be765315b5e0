/*
 * Holds Inspector references to a ChallengeItem and a ScrollRect, with no behavior.
 */
using UnityEngine.UI;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.View.Ui
{
    public class ScoreChallengeRect: MonoBehaviour
    {
        [SerializeField] protected ChallengeItem Item;
        [SerializeField] protected ScrollRect Scrollll;
    }
}
