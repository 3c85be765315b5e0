/*
 * Shows the lord's level text and experience bar from its model view, retrying each frame until
 * player data is ready.
 */
using CustomAssets.Scripts.Foundation.VersionBranch;
using Assets.CustomAssets.Scripts.Foundation;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.ModelView.Building;
using Assets.CustomAssets.Scripts.ModelView.Ui.Home;
using Assets.CustomAssets.Scripts.ModelView.Ui.InnerCity;
using Assets.CustomAssets.Scripts.View.UiManager;
using UnityEngine;
using UnityEngine.UI;
using System.Collections; 

namespace Assets.CustomAssets.Scripts.View.Ui.Home
{
    public class LordUiView : ViewBase<LordUiModelView>
    {
        [SerializeField] protected Image IconImage;
        [SerializeField] protected Text VipText;
        [SerializeField] protected Text LevelText;
        [SerializeField] protected Slider ExpSlider;
        protected override void Refresh(object dataChangedInfos = null)
        {
            // If data is not ready yet, the refresh is deferred to a coroutine that calls Refresh
            // again once it is.
            if (!PlayerModel.IsPlayerDataReady)
            {
                StartCoroutine(DelayRefreshCoroutine());

                return;
            }
            
            LevelText.text = ModelView.LevelString;
            ExpSlider.value = ModelView.ExpRate;
        }

        /// <summary>
        /// Waits one frame at a time, so Refresh reruns on the first frame after the player data
        /// becomes ready.
        /// </summary>
        private IEnumerator DelayRefreshCoroutine()
        {
            while (!PlayerModel.IsPlayerDataReady)
            {
                yield return null;
            }

            Refresh();
        }
    }
}
