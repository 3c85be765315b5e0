using System.Collections.Generic;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.UI.TableView
{
    /// <summary>
    /// A list of rows whose cells its data source fills. Each update hands the cells in use back
    /// to a free list, and FreeCell takes from that list before it makes a new cell from the template.
    /// </summary>
    public class TableView : MonoBehaviour
    {
        [SerializeField] protected RectTransform Content;

        private readonly List<TableViewItem> _usedCells = new List<TableViewItem>();
        private readonly Stack<TableViewItem> _freeCells = new Stack<TableViewItem>();
        private GameObject _cellTemplate;

        public void UpdateTable(TableViewDataSource dataSource, GameObject cellTemplate, int count)
        {
            foreach (var cell in _usedCells)
            {
                cell.gameObject.SetActive(false);
                _freeCells.Push(cell);
            }
            _usedCells.Clear();
            if (_cellTemplate != cellTemplate)
            {
                // Cells of another template cannot show this one's rows.
                foreach (var cell in _freeCells)
                {
                    Destroy(cell.gameObject);
                }
                _freeCells.Clear();
                _cellTemplate = cellTemplate;
            }

            var offset = 0f;
            for (var idx = 0; idx < count; idx++)
            {
                var size = dataSource.tableCellSizeForIndex(this, idx);
                var cell = dataSource.tableCellAtIndex(this, idx);
                cell.name = cellTemplate.name + " " + idx;
                offset = Place(cell.transform, idx, size, offset);
                _usedCells.Add(cell);
            }
        }

        /// <summary>
        /// A cell for row idx: a free one if there is one, otherwise a new copy of the template.
        /// </summary>
        public TableViewItem FreeCell(int idx)
        {
            var cell = _freeCells.Count > 0
                ? _freeCells.Pop()
                : Instantiate(_cellTemplate, Content, false).GetComponent<TableViewItem>();
            cell.transform.SetAsLastSibling();
            cell.gameObject.SetActive(true);
            return cell;
        }

        /// <summary>
        /// Puts the cell below the rows before it and returns where the next row starts.
        /// </summary>
        protected virtual float Place(Transform cell, int idx, Vector2 size, float offset)
        {
            cell.localPosition = new Vector3(0f, -offset, 0f);
            return offset + size.y;
        }
    }
}
