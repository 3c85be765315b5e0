/*
 * Fills GridContainer with 192 fresh copies of GridPrefab when the object starts, after removing
 * the children already there.
 */
using UnityEngine;

public class GridRectBg : MonoBehaviour
{
    [SerializeField] protected GameObject GridContainer;
    [SerializeField] protected GameObject GridPrefab;

    private void Start()
    {
        ShowGrids();
    }

    private void ShowGrids()
    {
        for (int i = 0; i < GridContainer.transform.childCount; i++)
        {
            GameObject child = GridContainer.transform.GetChild(i).gameObject;
            // Destroy is deferred to the end of the frame, so childCount stays fixed during this
            // loop and the old children remain beside the new ones until then.
            Destroy(child);
        }
        for (int i = 0; i < 192; i++)
        {
            GameObject obj = GameObject.Instantiate(GridPrefab);
            obj.transform.SetParent(GridContainer.transform);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale=new Vector3(1,1,1);
        }
        
    }
}
