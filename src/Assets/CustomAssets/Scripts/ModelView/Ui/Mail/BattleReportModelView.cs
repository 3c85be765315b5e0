/*
 * Stores a battle report mail passed as window data and parses its content once, when it arrives.
 * A parameter of any other type leaves the previous mail in place.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Com.Albetro.Cod.Protocol;

namespace Assets.CustomAssets.Scripts.ModelView.Ui.Mail
{
    public class BattleReportModelView : WindowModelViewBase
    {
        public ProtoMailInfo CurrentMailInfo;

        public override void SetData(object param)
        {
            base.SetData(param);
            if (param is ProtoMailInfo)
            {
                CurrentMailInfo = (ProtoMailInfo)param;
                CurrentMailInfo.ParseContent();
            }
        }
    }
}
