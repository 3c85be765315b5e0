/*
 * Tracks which resource type the resource window shows, starting at ResourceType.Can.
 */
using CustomAssets.Scripts.ModelView.Ui.BackPack;

namespace Assets.CustomAssets.Scripts.ModelView.Ui
{
    public class ResourceModelView : Assets.CustomAssets.Scripts.Foundation.ModelView.WindowModelViewBase
    {
        /// <summary>
        /// 当前显示资源类型
        /// </summary>
        public Com.Albetro.Cod.Protocol.ResourceType CurrentShowType =Com.Albetro.Cod.Protocol.ResourceType.Can;
       
        
        public override void SetData(object param)
        {
            base.SetData(param);

            // The parameter must be a boxed ResourceType; the new type is then signalled with
            // SafePostDataChangeEvent.
            CurrentShowType = (Com.Albetro.Cod.Protocol.ResourceType) param;
            SafePostDataChangeEvent();
        }
    }
}
