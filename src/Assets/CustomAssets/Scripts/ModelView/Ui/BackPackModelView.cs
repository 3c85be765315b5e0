/*
 * Backpack window model view whose only state is a public list of selected item agents, starting
 * empty.
 */
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Model.BackPack;

namespace Assets.CustomAssets.Scripts.ModelView.Ui
{
    public class BackPackModelView : WindowModelViewBase
    {
        public List<ItemAgent> SelectedItemVec = new List<ItemAgent>();
    }
}
