/*
 * A selectable army card. SetArmsData stores an ArmyInfo and loads the matching icon through the
 * GdsArmsData table. A click posts the stored ArmyInfo through the static SelectSoldierAct, so one
 * listener learns which card was picked. SetSelect only toggles the highlight object, so the
 * listener decides which card shows as selected.
 */
using System;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Res;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Com.Albetro.Cod.Protocol;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.SoldierProduction
{
    public class SelectSoldierCard : MonoBehaviour
    {
        /// <summary>
        /// The delegate is static, so every card instance posts through it. Assigning it replaces
        /// the previous listener for all cards.
        /// </summary>
        public static Action<ArmyInfo> SelectSoldierAct;
        private ArmyInfo _ad;
        [SerializeField]
        protected Image SoldierImg;
        [SerializeField]
        protected GameObject SelectObj;
        [SerializeField]
        protected Button SelectBtn;

        protected void Start()
        {
            SelectBtn.onClick.AddListener(OnSelectClick);
        }
        private void OnSelectClick()
        {
            Utility.SafePostEvent(SelectSoldierAct, _ad);

        }

        public void SetArmsData(ArmyInfo add)
        {
            _ad = add;
            ArmsData gds = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(_ad.ArmsId);
            // If ArmsId is missing from the table, _ad is still stored but the sprite keeps
            // whatever image it had before.
            if (gds == null)
            {
                return;
            }
            SoldierImg.sprite = Assets.CustomAssets.Scripts.Foundation.Res.Assets.Load<Sprite>("Ui/Soldier/Sprites/" + gds.Icon);
        }

        public void SetSelect(bool value)
        {
            SelectObj.SetActive(value);
        }
    }
}
