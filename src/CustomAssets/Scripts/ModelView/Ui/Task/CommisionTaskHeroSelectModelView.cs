/*
 * Stores the commission passed as window data for hero selection and posts a change event so views
 * refresh.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Com.Albetro.Cod.Protocol;


namespace CustomAssets.Scripts.ModelView.Ui.Task
{
    public class CommisionTaskHeroSelectModelView:WindowModelViewBase
    {
        public CommissionInfo CurrentData;
        public override void SetData(object param)
        {
            base.SetData(param);
            CurrentData =(CommissionInfo) param;
            SafePostDataChangeEvent();
        }
    }
}
