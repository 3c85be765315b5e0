/*
 * Test click handler: when its responser is clicked, it raycasts from the main camera through the
 * mouse onto the "terrain" layer, rounds the hit point to a tile, and logs whether building 305
 * could be placed there.
 */
using Com.Albetro.Cod.Protocol;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync.City;
using Assets.CustomAssets.Scripts.Model.Player;
using UnityEngine;
using UnityEngine.EventSystems;

public class TestMove : MonoBehaviour
{
    [SerializeField] protected PointerResponser LockPointResponser;
    [SerializeField] protected Camera CityCamera;
    // Use this for initialization
	private void Start () {
	    
    }
	
	// Update is called once per frame
	private void Update () {
	}
    
    protected void OnEnable()
    {
        PointerResponser.PointerClickEvent += OnPointClick;
    }
    protected void OnDisable()
    {
        PointerResponser.PointerClickEvent -= OnPointClick;
    }

    private void OnPointClick(PointerResponser arg1, PointerEventData arg2)
    {
        if (arg1 == LockPointResponser)
        {
            // Builds a mask containing only the "terrain" layer bit.
            LayerMask mask = 1 << LayerMask.NameToLayer("terrain");
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // Rays up to 1000 units long; a miss does nothing.
            if(!Physics.Raycast(ray,out hit, 1000, mask.value))
                return;
            // The hit point is rounded to the nearest whole tile on x and z.
            int x= Mathf.RoundToInt(hit.point.x);
            int z = Mathf.RoundToInt(hit.point.z);
            BuildingInfo data = new BuildingInfo();
            data.BuildingId = 30501;
            data.BuildingId = 305;
            var ifcanmove = CityMap.CanPlace(PlayerModel.PlayerData, x , z, 305,data.BuildingId);
            Debug.Log(string.Format("--OnPointClick  hit.point={0},{1}  canmove={2}" , x,z, ifcanmove));
        }
    }
}
