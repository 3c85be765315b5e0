using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.ModelView;

namespace Assets.CustomAssets.Scripts.ModelView.Ui
{
    /// <summary>
    /// The reward item that a task window's slot shows: its item id and count.
    /// </summary>
    public class TaskItemInfoModelView : WindowModelViewBase
    {
        public KeyValuePair<int, int> Item;

        public override void SetData(object param)
        {
            Item = (KeyValuePair<int, int>)param;
            SafePostDataChangeEvent();
        }
    }
}
