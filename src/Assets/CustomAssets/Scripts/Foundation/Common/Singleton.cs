using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.Common
{
    /// <summary>
    /// A component of which the scene holds one. Instance is the one that woke last, or the one
    /// found in the scene when none has woken or the last one was disabled.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        protected static T InstanceField;

        public static T Instance
        {
            get
            {
                if (InstanceField == null)
                {
                    InstanceField = FindObjectOfType<T>();
                }
                return InstanceField;
            }
        }

        protected virtual void Awake()
        {
            InstanceField = this as T;
        }

        protected virtual void OnDisable()
        {
            if (InstanceField == this)
            {
                InstanceField = null;
            }
        }
    }
}
