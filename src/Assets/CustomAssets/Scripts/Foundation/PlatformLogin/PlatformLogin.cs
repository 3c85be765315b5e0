using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.PlatformLogin
{
    /// <summary>
    /// One sign-in platform in the controller's list, known by its platform id.
    /// </summary>
    public class PlatformLogin : MonoBehaviour
    {
        [SerializeField]
        protected int ID;

        public int GetID()
        {
            return ID;
        }
    }
}
