using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.DebugMenu
{
    /// <summary>
    /// A page of the debug menu, opened from its button in the main menu; the button shows the
    /// page object's name.
    /// </summary>
    public abstract class DebugMenuItemBase : MonoBehaviour
    {
        public string GetItemButtonName()
        {
            return name;
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }
    }
}
