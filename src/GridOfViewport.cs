/*
 * Fills the map viewport with hex cells starting at its left-top coordinate: 60 per row for 52
 * rows, 3120 in all. The coroutine yields once per row to spread the cost of instantiation across
 * frames. Cells are kept in _cells.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.ModelView.World;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.World;
using Assets.CustomAssets.Scripts.View.World;
using UnityEngine;

public class GridOfViewport : MonoBehaviour
{
    public WorldMapView MapView;
    public HexCell HexCellPrefab;

    private List<HexCell> _cells = new List<HexCell>();

    void Start()
    {
        StartCoroutine(InitCells());
    }

    private IEnumerator InitCells()
    {
        var vp = MapView.ModelView.ViewportArea;
        var cur = vp.LeftTop;
        
        for (var i = 0; i < 3120; ++i)
        {
            CreateCell(WorldMapHelper.GetPositionByCoord(cur));
            cur.X++;
            // With LeftTop.X of 10, a row covers X 10 to 69; reaching 70 wraps back to 10 on the
            // next Z row.
            if (cur.X >= vp.LeftTop.X + 60)
            {
                cur.X -= 60;
                cur.Z++;
                yield return null;
            }
        }
        yield return null;
    }

    protected bool CreateCell(Vector3 worldPos)
    {
        // Parented under this object with the prefab's own rotation, and activated whatever the
        // prefab's active state.
        var hex = Instantiate(HexCellPrefab, worldPos, HexCellPrefab.transform.rotation, transform);
        hex.gameObject.SetActive(true);
        _cells.Add(hex);
        return true;
    }
}
