using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.Foundation.DebugMenu
{
    /// <summary>
    /// A main menu button of the debug menu: a click hides the main menu and shows its page.
    /// </summary>
    public class DebugMenuItemButton : MonoBehaviour
    {
        [SerializeField] protected Button Btn;
        [SerializeField] protected Text NameText;

        private DebugMenuItemBase _item;
        private GameObject _mainMenu;

        protected void Awake()
        {
            Btn.onClick.AddListener(OnClick);
        }

        public void SetData(string itemName, DebugMenuItemBase item, GameObject mainMenu)
        {
            NameText.text = itemName;
            _item = item;
            _mainMenu = mainMenu;
        }

        private void OnClick()
        {
            _mainMenu.SetActive(false);
            _item.gameObject.SetActive(true);
        }
    }
}
