using UnityEngine;

namespace Assets.CustomAssets.Scripts.View.World
{
    /// <summary>
    /// One hex cell of the grid drawn over the world map's viewport.
    /// </summary>
    public class HexCell : MonoBehaviour
    {
    }
}
