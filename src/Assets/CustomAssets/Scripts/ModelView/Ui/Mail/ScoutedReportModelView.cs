/*
 * Casts the window data to a mail, keeps it and parses its content. The base SetData is skipped,
 * so only this field changes.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Com.Albetro.Cod.Protocol;

namespace Assets.CustomAssets.Scripts.ModelView.Ui.Mail
{
    public class ScoutedReportModelView : WindowModelViewBase
    {
        public ProtoMailInfo CurrentMailInfo;
        public override void SetData(object param)
        {
            CurrentMailInfo = (ProtoMailInfo)param;
            CurrentMailInfo.ParseContent();
        }
    }
}
