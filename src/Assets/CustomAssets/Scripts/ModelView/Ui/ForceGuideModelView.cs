/*
 * Keeps the Guide record for the forced-guide window. SetData casts its parameter to Guide, stores
 * it in Data and then calls SafePostDataChangeEvent.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using UFramework;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.ModelView.Ui
{
    /// <summary>
    /// 强制引导数据
    /// </summary>
    public class ForceGuideModelView : WindowModelViewBase
    {
       /// <summary>
       /// 当前引导数据
       /// </summary>
       public Guide Data;

        public override void SetData(object param)
        {
            base.SetData(param);
            Data= (Guide) param;
            SafePostDataChangeEvent();
        }
    }
}
