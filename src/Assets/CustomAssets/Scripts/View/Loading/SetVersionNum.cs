/*
 * Shows the application version on a UI Text: the label is written once in Start, and the Text is
 * then switched off and on every frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Loading
{
    public class SetVersionNum:MonoBehaviour
    {
        [SerializeField]
        protected Text VersionNumTxt;

        private string _versionNumberString;

        /// <summary>
        /// Formatted on the first read and cached in _versionNumberString, so later reads reuse the
        /// same string.
        /// </summary>
        string VersionNumberString
        {
            get { return _versionNumberString ?? (_versionNumberString = string.Format("VersionNum:{0}", Application.version)); }
        } 

        protected void Start () {
            VersionNumTxt.text = VersionNumberString;
        }

        protected void Update()
        {
            VersionNumTxt.enabled = false;
            VersionNumTxt.enabled = true;
        }
    }
}
