/*
 * A card for choosing which arms type to train. SetData(int) stores the id, fills the name and
 * sprite from the GdsArmsData table, and shows the lock overlay when ArmyManager reports the type
 * as not unlocked for the player. Clicking posts the stored id through the static SelectSoldierAct
 * shared by all cards. SetSelect drives the animator's "Select" flag instead of toggling an
 * object.
 */
using System;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Res;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.SoldierProduction
{
    public class SelectTrainSoldierCard : MonoBehaviour
    {
        public static Action<int> SelectSoldierAct;
        [SerializeField]
        protected Animator Ani;
        [SerializeField]
        protected Image SoldierImg;
        [SerializeField]
        protected Text SoldierName;
        [SerializeField]
        protected Button SelectBtn;
        [SerializeField]
        protected GameObject LockObj;
        private int _armsId;
        protected void Start()
        {
            SelectBtn.onClick.AddListener(OnSelectClick);
        }

        private void OnSelectClick()
        {
            // The id is posted even while the lock overlay is visible, so any unlock check is left
            // to the listener.
            Utility.SafePostEvent(SelectSoldierAct, _armsId);
        }

        public void SetData(int id)
        {
            _armsId = id;
            ArmsData ad = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(_armsId);
            SetData(ad);
            LockObj.SetActive(!ArmyManager.CheckUnlock(PlayerModel.PlayerData, id));
        }

        /// <summary>
        /// This overload applies only the table row's name and icon. The lock state depends on the
        /// id and the player data, so the public overload sets it.
        /// </summary>
        private void SetData(ArmsData ad)
        {
            SoldierName.text = LangUtil.GetString(ad.Name);
            SoldierImg.sprite = CODUtil.GetSoldierSpriteByName(ad.Icon);
        }

        public void SetSelect(bool value)
        {
            Ani.SetBool("Select", value);
        }
    }
}
