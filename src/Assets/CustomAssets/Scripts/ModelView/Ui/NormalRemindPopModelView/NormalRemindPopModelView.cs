/*
 * Keeps the parameters of a reminder popup: its content text, confirm button label, confirm
 * callback and a gold amount. SetData takes them from the window data by a direct cast.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using System;

namespace Assets.CustomAssets.Scripts.ModelView.Ui.NormalRemindPopModelView
{
    public class NormalRemindPopModelView : WindowModelViewBase
    {
        public NormalRemindPopParam Params;
        public override void SetData(object param)
        {
            base.SetData(param);

            Params = (NormalRemindPopParam)param;
        }
        public class NormalRemindPopParam
        {
            public string ContentText;
            public string ConfirmText;
            public Action ConfirmAction;
            public int Gold;
        }
    }
}
