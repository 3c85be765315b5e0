/*
 * Stores the account operation type passed as window data. A parameter of any other type makes the
 * cast throw.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;

namespace Assets.CustomAssets.Scripts.ModelView.Ui.SettingModelView
{
    public class BindAccountModelView : WindowModelViewBase
    {
        public AccountOperateType OperateType;

        public override void SetData(object param)
        {
            base.SetData(param);
            OperateType = (AccountOperateType) param;
        }
    }
}
