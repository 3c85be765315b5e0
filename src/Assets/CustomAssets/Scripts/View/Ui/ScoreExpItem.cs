/*
 * Groups the Inspector-assigned UI references for one experience entry: an Image, five Text labels
 * and a Slider. Beyond an empty Start, the class has no behavior.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Res;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui
{
    public class ScoreExpItem : MonoBehaviour
    {
        [SerializeField] protected Image Icon;
        [SerializeField] protected Text NameTxt;
        [SerializeField] protected Text GetExpTxt;
        [SerializeField] protected Text PreLevelTxt;
        [SerializeField] protected Text NextLevelTxt;
        [SerializeField] protected Slider ExpSlider;
        [SerializeField] protected Text CurrentExpTxt;

        void Start()
        {
        }
    }
}
