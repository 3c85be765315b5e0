/*
 * A list row naming one place to get an item, with a button that opens the matching screen. For
 * the gacha type it closes every popup and then opens the gacha view; other types do nothing.
 * ItemGetResourceParam holds the title, the description and one ItemGetResourceCellParam per row.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.View.UiManager;
using Assets.CustomAssets.Scripts.Model;
using Text = UnityEngine.UI.Text;
using Assets.CustomAssets.Scripts.Foundation.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.HeroSelect
{
    public class ItemGetSourceCell : MonoBehaviour
    {
        [SerializeField] protected Text TitleText;
        [SerializeField] protected Button GoBtn;
        
        private ItemGetResourceGoType _type;
        /// <summary>
        /// The listener is added on enable and removed on disable, so a pooled or hidden cell never
        /// gets duplicate click handlers.
        /// </summary>
        protected void OnEnable()
        {
            GoBtn.onClick.AddListener(OnGoClick);
        }

        protected void OnDisable()
        {
            GoBtn.onClick.RemoveListener(OnGoClick);
        }

        private void OnGoClick()
        {
            switch (_type)
            {
                case ItemGetResourceGoType.Gacha:
                    CODWindowManager.Instance.CloseAllPopup();
                    CODWindowManager.Instance.Open(UiViewEnum.GaChaView);
                    break;
            }
        }

        /// <summary>
        /// Stores the go type so a later click knows which screen to open.
        /// </summary>
        public void SetData(ItemGetResourceCellParam cellParam)
        {
            TitleText.text = cellParam.Detail;
            _type = cellParam.GoType;
        }
    }


    public class ItemGetResourceParam
    {
        public string Title;
        public string Description;
        public List<ItemGetResourceCellParam> CellList;
    }

    public class ItemGetResourceCellParam
    {
        public string Detail;
        public ItemGetResourceGoType GoType;
    }

}
