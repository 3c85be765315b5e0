/*
 * Stores the mail passed as window data for reading and posts a change event so views refresh.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Com.Albetro.Cod.Protocol;

namespace CustomAssets.Scripts.ModelView.Ui.MailBox
{
    
    public class MailReadModelView : WindowModelViewBase
    {
        public ProtoMailInfo CurrentMailInfo;

        public override void SetData(object param)
        {
            base.SetData(param);
            CurrentMailInfo = (ProtoMailInfo) param;
            SafePostDataChangeEvent();
        }
    }
}
