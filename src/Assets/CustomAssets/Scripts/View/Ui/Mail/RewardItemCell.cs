/*
 * Displays one reward entry. SetData writes a signed amount and loads the icon sprite from a
 * resource path.
 */
using Assets.CustomAssets.Scripts.Foundation.Res;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.Mail
{
    public class RewardItemCell : MonoBehaviour
    {
        #region Variables Define
        #region inspactor
        [SerializeField]
        protected Text NumText;
        [SerializeField]
        protected Image ResIcon;
        #endregion

        #region management
        #endregion
        #endregion

        #region Classes Define
        #endregion

        #region Properties
        #endregion

        #region Functions
        #endregion

        #region Editor & Event
        #endregion

        #region Public Method
        /// <summary>
        /// Positive amounts get an explicit plus sign: 5 shows "+5". Zero shows "0", and negatives
        /// keep their own sign: -3 shows "-3".
        /// </summary>
        public void SetData(string iconPath, int num)
        {
            if (num > 0)
            {
                NumText.text = "+" + num;
            }
            else
            {
                NumText.text = num.ToString();
            }
            // Loads the sprite by path through the project's Assets loader on every call.
            ResIcon.sprite = global::Assets.CustomAssets.Scripts.Foundation.Res.Assets.Load<Sprite>(iconPath);
        }
        #endregion

        #region Private Method
        #endregion
    }
}
