/*
 * Stores the mail passed as window data for a tip popup. A non-null parameter of any other type
 * makes the cast throw.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Com.Albetro.Cod.Protocol;

namespace Assets.CustomAssets.Scripts.ModelView.Ui.Mail
{
    public class MailTipPopupModelView : WindowModelViewBase
    {
        public ProtoMailInfo CurrentMailInfo;

        public override void SetData(object param)
        {
            base.SetData(param);
            CurrentMailInfo = (ProtoMailInfo) param;
        }
    }
}
