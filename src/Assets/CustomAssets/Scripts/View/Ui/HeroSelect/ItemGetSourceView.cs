/*
 * Shows an item's source panel: a title, a description and one ItemGetSourceCell per entry. Each
 * SetData call destroys the cells from the previous call, then clones the Cell template under the
 * scroll content once for each entry, in list order.
 */
using UnityEngine;
using Text = UnityEngine.UI.Text;
using UnityEngine.UI;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using UFramework;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.View.UiManager;
using Assets.CustomAssets.Scripts.Model;

namespace Assets.CustomAssets.Scripts.View.Ui.HeroSelect
{
    public class ItemGetSourceView : MonoBehaviour
    {
        [SerializeField] protected Text TitleText;
        [SerializeField] protected Text DescText;
        [SerializeField] protected ScrollRect Trans;
        [SerializeField] protected ItemGetSourceCell Cell;

        private List<ItemGetSourceCell> _list = new List<ItemGetSourceCell>();
        
        public void SetData(ItemGetResourceParam param)
        {
            TitleText.text = param.Title;
            DescText.text = param.Description;
            // Old cells are destroyed before new ones are added, so calling SetData again replaces
            // the rows instead of appending to them.
            foreach (var cell in _list)
            {
                Destroy(cell.gameObject);
            }
            _list.Clear();
            // An empty CellList leaves the scroll content with no rows; a null CellList would
            // throw here.
            if (param.CellList.Count>0)
            {
                foreach (var cellParam in param.CellList)
                {
                    ItemGetSourceCell cell = Cell.AddChildAsLastSibling<ItemGetSourceCell>(Trans.content);
                    cell.SetData(cellParam);
                    _list.Add(cell);
                }
            }
            
        }

        
    }
}
