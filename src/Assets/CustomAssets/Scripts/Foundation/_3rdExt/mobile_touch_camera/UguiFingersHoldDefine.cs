using UnityEngine.EventSystems;

namespace Assets.CustomAssets.Scripts.Foundation._3rdExt.mobile_touch_camera
{
    /// <summary>
    /// Tells the touch camera whether a finger is on the map or on a UI element over it.
    /// </summary>
    public static class UguiFingersHoldDefine
    {
        public static bool NotPointerOverUi()
        {
            return EventSystem.current == null || !EventSystem.current.IsPointerOverGameObject();
        }
    }
}
