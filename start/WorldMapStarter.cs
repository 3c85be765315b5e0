using UnityEngine;

namespace Start
{
    /// <summary>
    /// Brings the world map alive once the map's data beside it has started (read its tiles), as
    /// the scene's order of execution has it.
    /// </summary>
    public class WorldMapStarter : MonoBehaviour
    {
        public GameObject Map;

        protected void Start()
        {
            Map.SetActive(true);
        }
    }
}
