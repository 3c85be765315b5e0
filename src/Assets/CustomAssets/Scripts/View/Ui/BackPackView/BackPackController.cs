/*
 * Backpack scroll-list controller in which each cell holds a list of items. SetData replaces all
 * the cell data with the given nested list.
 */
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.UI.ScrollRect;
using Assets.CustomAssets.Scripts.Model.BackPack;

namespace Assets.CustomAssets.Scripts.View.Ui.BackPackView
{
    public class BackPackController : BaseController<List<ItemAgent>>
    {
        public BackPackController()
        {
        }

        public void SetData(List<List<ItemAgent>> items)
        {
            CellData = items;
        }
    }
}
