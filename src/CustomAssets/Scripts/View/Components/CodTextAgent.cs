using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Components
{
    /// <summary>
    /// Stands between a view and the Text it writes to.
    /// </summary>
    public class CodTextAgent : MonoBehaviour
    {
        [SerializeField] protected Text Target;

        public string Text
        {
            get { return Target.text; }
            set { Target.text = value; }
        }
    }
}
