/*
 * Holds Inspector references to a ScoreExpItem and a ScrollRect; ResultScoreView toggles its
 * GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui
{
    public class ScoreExpRect : MonoBehaviour
    {
        [SerializeField] protected ScoreExpItem Item;
        [SerializeField] protected ScrollRect Scrollll;

        void Start()
        {
		
        }

    }
}
