/*
 * Holds an Image and a Text assigned in the Inspector, with no behavior.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui
{
    public class RecordItem : MonoBehaviour
    {
        [SerializeField] protected Image Icon;
        [SerializeField] protected Text ItemName;
    }
}
