/*
 * Holds the configuration id of the selected building for the building-list window. SetData reads
 * the id from a boxed int, and the setter signals a change only when the id actually differs.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;

namespace Assets.CustomAssets.Scripts.ModelView.Ui.BuildingListView
{
    public class BuildingListModelView : WindowModelViewBase
    {
        /// <summary>
        /// Starts at -1 until SetData supplies an id.
        /// </summary>
        private int _selectBuildingCfgId=-1;
        /// <summary>
        /// 选中的是哪个建筑
        /// </summary>
        public int SelectBuildingCfgId
        {
            get { return _selectBuildingCfgId; }
            private set
            {
                if (_selectBuildingCfgId == value)
                {
                    return;
                }
                _selectBuildingCfgId = value;
                SafePostDataChangeEvent();
            }
        }
        public override void SetData(object param)
        {
            base.SetData(param);
            if (param != null)
            {
                SelectBuildingCfgId = (int)param;
            }
        }
    }
}
