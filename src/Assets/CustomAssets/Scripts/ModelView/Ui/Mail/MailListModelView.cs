/*
 * Holds the mail list window's state: the mail passed in as window data, the list of mails to
 * show, and a selection map keyed by long id.
 */
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Com.Albetro.Cod.Protocol;

namespace Assets.CustomAssets.Scripts.ModelView.Ui.Mail
{
    public class MailListModelView : WindowModelViewBase
    {
        public ProtoMailInfo CurrentParamMailInfo;
        public List<ProtoMailInfo> ShowList=new List<ProtoMailInfo>();
        public Dictionary<long,bool> SelectMap=new Dictionary<long, bool>();
        public override void SetData(object param)
        {
            base.SetData(param);
            // A parameter of any other type keeps the previous mail.
            if (param is ProtoMailInfo)
            {
                CurrentParamMailInfo = (ProtoMailInfo)param;
            }

        }
    }
}
