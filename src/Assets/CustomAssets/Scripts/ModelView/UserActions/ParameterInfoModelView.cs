using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Model.ClientSync.Utils;

namespace Assets.CustomAssets.Scripts.ModelView.UserActions
{
    /// <summary>
    /// One action parameter and the value chosen for it, which starts at the parameter's first value.
    /// </summary>
    public class ParameterInfoModelView : ModelViewBase
    {
        private double _value;

        public ParameterInfo ParameterInfo { get; private set; }

        public double Value
        {
            get { return _value; }
            set
            {
                _value = value;
                SafePostDataChangeEvent();
            }
        }

        public void SetData(ParameterInfo parameterInfo)
        {
            ParameterInfo = parameterInfo;
            Value = parameterInfo.Enums[0];
        }
    }
}
