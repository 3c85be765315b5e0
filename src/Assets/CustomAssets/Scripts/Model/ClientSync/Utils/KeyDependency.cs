using System.Collections.Generic;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.Utils
{
    /// <summary>
    /// One parameter key of an action and the keys that depend on its value.
    /// </summary>
    public class KeyDependency
    {
        public string Key;
        public List<KeyDependency> ChildKeyDependencyList;
    }
}
