using System.Collections.Generic;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.UI.ScrollRect
{
    /// <summary>
    /// Shows CellData as a list with one cell a row, copied from Cell; setting CellData reuses the
    /// cells made before and hides those left over.
    /// </summary>
    public class BaseController<T> : MonoBehaviour
    {
        [SerializeField] protected BaseCell<T> Cell;
        [SerializeField] protected RectTransform Content;

        private readonly List<BaseCell<T>> _cells = new List<BaseCell<T>>();
        private List<T> _cellData = new List<T>();

        protected List<T> CellData
        {
            get { return _cellData; }
            set
            {
                _cellData = value;
                for (var i = 0; i < _cellData.Count; i++)
                {
                    if (i == _cells.Count)
                    {
                        _cells.Add(Instantiate(Cell, Content, false));
                    }
                    _cells[i].gameObject.SetActive(true);
                    _cells[i].dataIndex = i;
                    _cells[i].UpdateContent(_cellData[i]);
                }
                for (var i = _cellData.Count; i < _cells.Count; i++)
                {
                    _cells[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
