using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.InnerCity
{
    /// <summary>
    /// A building's name and level over it, with a mark when it can be upgraded.
    /// </summary>
    public class InnerCityName : MonoBehaviour
    {
        [SerializeField]
        protected Text LevelTxt;
        [SerializeField]
        protected Text NameTxt;
        [SerializeField]
        protected GameObject UpgradeMark;

        public void SetData(int level, string buildingName, bool canUpdate)
        {
            LevelTxt.text = level.ToString();
            NameTxt.text = buildingName;
            UpgradeMark.SetActive(canUpdate);
        }
    }
}
