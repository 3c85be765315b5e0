/*
 * Groups Inspector-assigned references for one challenge-record row, five Text labels and an Image
 * marker, with no behavior of its own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui
{
    public class ScoreChallengeRecordRect : MonoBehaviour
    {
        [SerializeField] protected Text TimeTxt;
        [SerializeField] protected Text Param1Txt;
        [SerializeField] protected Text Param2Txt;
        [SerializeField] protected Text Param3Txt;
        [SerializeField] protected Text Param4Txt;
        [SerializeField] protected Image NewRecordMark;
       
    }
}
