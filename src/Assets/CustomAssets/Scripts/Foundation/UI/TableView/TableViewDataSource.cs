using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.UI.TableView
{
    /// <summary>
    /// What a TableView asks of its owner: the size of each row and the cell that shows it.
    /// </summary>
    public interface TableViewDataSource
    {
        Vector2 tableCellSizeForIndex(TableView table, int idx);

        /// <summary>
        /// Returns the cell for row idx, taken from table.FreeCell and filled with the row's data.
        /// </summary>
        TableViewItem tableCellAtIndex(TableView table, int idx);
    }
}
