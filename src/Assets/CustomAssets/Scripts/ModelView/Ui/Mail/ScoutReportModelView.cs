/*
 * Casts the window data to a mail and parses its content at once. The base SetData is not called,
 * and no change event is posted.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Com.Albetro.Cod.Protocol;

namespace Assets.CustomAssets.Scripts.ModelView.Ui.Mail
{
    public class ScoutReportModelView : WindowModelViewBase
    {
        public ProtoMailInfo CurrentMailInfo;
        public override void SetData(object param)
        {
            CurrentMailInfo = (ProtoMailInfo)param;
            CurrentMailInfo.ParseContent();
        }

    }
}
