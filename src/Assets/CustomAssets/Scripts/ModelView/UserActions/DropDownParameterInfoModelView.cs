using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Model.ClientSync.Utils;

namespace Assets.CustomAssets.Scripts.ModelView.UserActions
{
    /// <summary>
    /// A dropdown over one action parameter: Options label the parameter's values in order, Index
    /// is the chosen option and Value the parameter value it stands for.
    /// </summary>
    public class DropDownParameterInfoModelView : ModelViewBase
    {
        public List<string> Options { get; private set; }

        public ParameterInfo ParameterInfo { get; private set; }

        public int Index { get; private set; }

        public double Value
        {
            get { return ParameterInfo.Enums[Index]; }
        }

        /// <summary>
        /// New options start at the first one.
        /// </summary>
        public void SetData(List<string> options, ParameterInfo parameterInfo)
        {
            Options = options;
            ParameterInfo = parameterInfo;
            Index = 0;
            SafePostDataChangeEvent();
        }
    }
}
