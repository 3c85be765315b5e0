using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.BuildingListView
{
    /// <summary>
    /// The detail tab of the building detail window: the building's description.
    /// </summary>
    public class BuildingDetailDetailBox : MonoBehaviour
    {
        [SerializeField]
        protected Text DescTxt;

        public void SetData(string desc)
        {
            DescTxt.text = desc;
        }
    }
}
