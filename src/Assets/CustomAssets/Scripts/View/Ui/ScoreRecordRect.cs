/*
 * Holds Inspector references to a RecordItem and a ScrollRect, with no behavior.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui
{
    public class ScoreRecordRect : MonoBehaviour
    {
        [SerializeField] protected RecordItem Item;
        [SerializeField] protected ScrollRect Scrollll;
        
    }
}
