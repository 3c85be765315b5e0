using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.UI.TableView
{
    /// <summary>
    /// A TableView that puts Columns cells side by side in each row.
    /// </summary>
    public class MultiTableView : TableView
    {
        [SerializeField] protected int Columns = 1;

        protected override float Place(Transform cell, int idx, Vector2 size, float offset)
        {
            var column = idx % Columns;
            cell.localPosition = new Vector3(column * size.x, -offset, 0f);
            return column == Columns - 1 ? offset + size.y : offset;
        }
    }
}
