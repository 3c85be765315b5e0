/*
 * Builds a test city scene: it places a marker for each disabled tile in a 50×50 grid and one
 * lock-area prefab for each lock area except id 1, positioned and sized from the tile map's string
 * properties.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.ModelView.Ui.InnerCity;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.City;
using UnityEngine;

public class TestCityMap : MonoBehaviour
{
    [SerializeField] private GameObject DisablePrefab;
    [SerializeField] private GameObject ContentRoot;
    [SerializeField] private GameObject LockAreaPrefab;

    // Use this for initialization
    private void Start()
    {
        var mapData = CityMap.CityTileMapData;
        Init();
    }
	
	// Update is called once per frame
	private void Update ()
	{
		
	}

    private void Init()
    {
        // Scans a fixed 50×50 grid; tile (i, j) is placed at x=i, z=j.
        for (int i = 0; i < 50; i++)
        {
            for (int j = 0; j < 50; j++)
            {
                var type = CityMap.GetTileType(i, j);
                if (type == CityMapDataEnum.Disable)
                {
                    var targetOb = Utility.AddChildGameObjectAsLastSibling(DisablePrefab, ContentRoot.transform);
                    targetOb.name = string.Format("DisableTile({0}_{1})", i, j);
                    targetOb.transform.localPosition = new Vector3(i, 0, j);
                }
            }
        }
            
        foreach (var lockAreaPropertie in CityMap.CityTileMapData.LockAreaProperties)
        {
            // Area 1 is skipped.
            if(lockAreaPropertie.Key == 1) continue;
            // The properties are strings; int.Parse throws on a non-numeric value.
            int left = int.Parse(lockAreaPropertie.Value["Left"]);
            int bottom = int.Parse(lockAreaPropertie.Value["Bottom"]);
            int width = int.Parse(lockAreaPropertie.Value["Width"]);
            int height =int.Parse(lockAreaPropertie.Value["Height"]);
            var targetOb = Utility.AddChildGameObjectAsLastSibling(LockAreaPrefab, ContentRoot.transform);
            var gameCoord = CityMap.CityTileMapData.GetGameCoordFromTileTmxCoord(left, bottom);
            // Converted coordinate (12, 20) with height 5 gives z=16, so the area's rows 16
            // through 20 end at the converted row.
            targetOb.transform.localPosition = new Vector3(gameCoord.Key,0,gameCoord.Value-height + 1);
            targetOb.name = "area_" + lockAreaPropertie.Key;
            var lockArea =
                targetOb.GetComponent<LockAreaModelView>();
            // Size and id are set only when the prefab carries a LockAreaModelView.
            if (lockArea != null)
            {
                lockArea.SetAreaSize(width,height,lockAreaPropertie.Key);
            }
        }
    }
}
