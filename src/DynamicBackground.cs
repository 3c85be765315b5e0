/*
 * When the object starts, fills GridContainer with 192 fresh copies of GridPrefab after discarding
 * any children already there.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using UnityEngine;

public class DynamicBackground : MonoBehaviour
{
    [SerializeField]
    protected Transform GridContainer;

    [SerializeField]
    protected GameObject GridPrefab;

    private void Start()
    {
        this.ShowGrids();
    }

    /// <summary>
    /// 实例化方块
    /// </summary>
    private void ShowGrids()
    {
        // Destroy takes effect only at the end of the frame, so childCount stays fixed during this
        // loop and every old child is reached.
        for (int index = 0; index < GridContainer.transform.childCount; index++)
        {
            var trans = GridContainer.transform.GetChild(index).gameObject;
            Destroy(trans);
        }

        for (int index = 0; index < 192; index++)
        {
            GameObject gridGo = GameObject.Instantiate<GameObject>(this.GridPrefab);
            // Position and scale are reset after parenting, so each copy sits at the container's
            // origin at unit scale.
            gridGo.transform.SetParent(GridContainer.transform);
            gridGo.transform.localPosition = Vector3.zero;
            gridGo.transform.localScale = Vector3.one;
        }
    }
}
