using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.Common
{
    /// <summary>
    /// The root object of a game scene, under which the scene's own objects sit.
    /// </summary>
    public class SceneRoot : MonoBehaviour
    {
    }
}
