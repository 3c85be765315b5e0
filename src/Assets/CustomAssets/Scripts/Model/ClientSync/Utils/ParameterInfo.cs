using System.Collections.Generic;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.Utils
{
    /// <summary>
    /// The values that one parameter key of an action may take.
    /// </summary>
    public class ParameterInfo
    {
        public string Key;
        public List<double> Enums;
    }
}
