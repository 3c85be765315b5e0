/*
 * Shows a resource icon over a building and selects that building when the icon is tapped. Init
 * picks the small icon for the resource type. SetData stores the building that OnIconClick
 * selects, so SetData must come before the first tap.
 */
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.ModelView.Building;
using Com.Albetro.Cod.Protocol;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.InnerCity
{
    /// <summary>
    /// The icon over a resource building that has resources to collect; a tap selects the
    /// building, whose menu collects them.
    /// </summary>
    public class InnerCityResourceBar : MonoBehaviour
    {
        [SerializeField]
        protected Image IconImage;
        [SerializeField]
        protected Button Btn;

        private BuildingBaseModelView _buildingBaseModelView;

        /// <summary>
        /// Adding on enable and removing on disable keeps a single listener however often the icon
        /// is shown and hidden.
        /// </summary>
        protected void OnEnable()
        {
            Btn.onClick.AddListener(OnIconClick);
        }

        protected void OnDisable()
        {
            Btn.onClick.RemoveListener(OnIconClick);
        }

        public void Init(ResourceType resourceType)
        {
            IconImage.sprite = CODUtil.GetResIconSpriteSmallByType(resourceType);
        }

        public void SetData(BuildingBaseModelView buildingBaseModelView)
        {
            _buildingBaseModelView = buildingBaseModelView;
        }

        private void OnIconClick()
        {
            _buildingBaseModelView.Select = true;
        }
    }
}
