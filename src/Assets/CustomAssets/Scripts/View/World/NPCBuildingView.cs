using UnityEngine;

namespace Assets.CustomAssets.Scripts.View.World
{
    /// <summary>
    /// Behaviour comes entirely from BuildingView; this subclass adds none.
    /// </summary>
    public class NPCBuildingView : BuildingView
    {
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
