/*
 * Reads tile coordinates from two input fields when clicked and posts them as a TilePoint through
 * the static OnNavigationTo event.
 */
using System;
using Common = Assets.CustomAssets.Scripts.Foundation.Common;
using ClientSync = Assets.CustomAssets.Scripts.Model.ClientSync;
using UnityEngine.UI;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.View.World
{
    public class GoToButtonView : MonoBehaviour
    {
        public static Action<TilePoint> OnNavigationTo;

        [SerializeField]
        protected InputField InputX;
        [SerializeField]
        protected InputField InputY;

        public void OnClick()
        {
            // An empty field cancels the click; any other text that is not an integer makes
            // int.Parse throw.
            if (InputX.text.Length == 0 || InputY.text.Length == 0)
            {
                return;
            }
            var x = int.Parse(InputX.text);
            var y = int.Parse(InputY.text);
            Common.Utility.SafePostEvent(OnNavigationTo, new TilePoint(x, y));
        }
    }
}
