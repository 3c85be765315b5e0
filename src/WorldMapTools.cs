/*
 * Collects the transforms of colliders around the point the camera looks at. Rays through the
 * screen centre and the top-right corner hit the scene. The distance between the two hit points,
 * plus delta, sets the half-extents of a box at the centre hit, and every collider overlapping
 * that box is returned.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldMapTools : MonoBehaviour
{
    public List<Transform> GetGameObjectWithCamera(Camera cam, int delta = 0)
    {
        var half_width = Screen.width / 2;
        var half_height = Screen.height / 2;
        var start = cam.ScreenPointToRay(new Vector2(half_width, half_height));
        RaycastHit startHit;
        var end = cam.ScreenPointToRay(new Vector2(half_width*2, half_height*2));
        RaycastHit endHit;
        var tfs = new List<Transform>();
        // If either ray misses, the list comes back empty.
        if (Physics.Raycast(start, out startHit) && Physics.Raycast(end, out endHit))
        {
            var cell_size = Vector3.Distance(startHit.point, endHit.point) + delta;
            var hits = Physics.OverlapBox(startHit.point, cell_size * Vector3.one);
            foreach (var hit in hits)
            {
                tfs.Add(hit.transform);
            }
        }

        return tfs;
    }
}
