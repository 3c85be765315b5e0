/*
 * Holds the ProtoItem selected for the resource-use window. SetData casts its parameter to
 * ProtoItem, stores it in CurrentItem and calls SafePostDataChangeEvent.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Com.Albetro.Cod.Protocol;
using UFramework;
namespace Assets.CustomAssets.Scripts.ModelView.Ui
{
    public class ResourceUseModelView : WindowModelViewBase
    {
        /// <summary>
        /// 要查看的资源类型
        /// </summary>
        public ProtoItem CurrentItem;
        
        public override void SetData(object param)
        {
            base.SetData(param);

            CurrentItem = (ProtoItem) param;
            SafePostDataChangeEvent();
        }
    }
}
