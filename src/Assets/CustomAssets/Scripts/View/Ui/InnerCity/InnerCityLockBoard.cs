/*
 * Shows the gold price of unlocking an area and sends the unlock request from either button.
 * SetData stores the area and fills in the price. Both buttons go through Unlock, which sends the
 * area id and whether to pay for an instant unlock, then deselects the area.
 */
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.NetManager;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.ModelView.Ui.InnerCity;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.InnerCity
{
    /// <summary>
    /// The pop-up over a selected area that can be unlocked: unlock in time, or at once for gold.
    /// </summary>
    public class InnerCityLockBoard : MonoBehaviour
    {
        [SerializeField]
        protected Button UnlockBtn;
        [SerializeField]
        protected Button InstantBtn;
        [SerializeField]
        protected Text GoldTxt;

        private LockAreaModelView _lockAreaModelView;

        /// <summary>
        /// Listeners are added on enable and removed on disable, so showing and hiding the board
        /// never stacks duplicate handlers.
        /// </summary>
        protected void OnEnable()
        {
            UnlockBtn.onClick.AddListener(OnUnlockClick);
            InstantBtn.onClick.AddListener(OnInstantClick);
        }

        protected void OnDisable()
        {
            UnlockBtn.onClick.RemoveListener(OnUnlockClick);
            InstantBtn.onClick.RemoveListener(OnInstantClick);
        }

        public void SetData(LockAreaModelView lockAreaModelView)
        {
            _lockAreaModelView = lockAreaModelView;
            // The price is the resource cost plus the time cost, both in gold, worked out from the
            // player's data and not from the area passed in.
            GoldTxt.text = (AreaManager.GetResourceNeedGold(PlayerModel.PlayerData) + AreaManager.GetTimeNeedGold(PlayerModel.PlayerData)).ToString();
        }

        private void OnUnlockClick()
        {
            Unlock(false);
        }

        private void OnInstantClick()
        {
            Unlock(true);
        }

        private void Unlock(bool isInstant)
        {
            // This uses the area from the last SetData, so SetData must run before either button
            // can be tapped.
            PlayerNetManager.NotifyUnlockArea(_lockAreaModelView.AreaId, isInstant);
            _lockAreaModelView.Select = false;
        }
    }
}
