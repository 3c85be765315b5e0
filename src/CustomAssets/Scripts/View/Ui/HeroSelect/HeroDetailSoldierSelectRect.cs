/*
 * One entry in the troop list. It shows the troop icon, a label built from its data and the count
 * owned, and raises the static SoldierForHeroSelect event with its ArmyInfo when clicked.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.View.Ui.Components;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Com.Albetro.Cod.Protocol;
using UFramework;
using System;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.HeroSelect
{
    public class HeroDetailSoldierSelectRect : MonoBehaviour
    {
        [SerializeField] protected Image Icon;
        [SerializeField] protected Text NameTxt;
        [SerializeField] protected Text DesTxt;
        [SerializeField] protected Button Btn;
        [SerializeField] protected GameObject SelectObj;

        /// <summary>
        /// Shared by all entries; the listener receives the ArmyInfo of whichever entry was
        /// clicked.
        /// </summary>
        public static Action<ArmyInfo> SoldierForHeroSelect;

        private ArmyInfo _ai;

        void Start()
        {
            Btn.onClick.AddListener(OnSelectClick);
        }

        private void OnSelectClick()
        {
            Utility.SafePostEvent(SoldierForHeroSelect, _ai);
        }

        public void SetData(ArmyInfo ai)
        {
            _ai = ai;
            ArmsData data = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(_ai.ArmsId);
            Icon.sprite = CODUtil.GetSoldierSpriteByName(data.Icon);
            // The label joins TypeId and the localized name, so TypeId 3 gives "Lv.3 " followed by
            // the name.
            NameTxt.text = "Lv." + data.TypeId + " " + LangUtil.GetString(data.Name);
            DesTxt.text = "Soldier amount:" + _ai.Count.ToString("n0");
        }

        public void SetSelect(bool value)
        {
            SelectObj.SetActive(value);
            // A selected entry cannot be clicked, so the hero's current troop is not sent again.
            Btn.interactable = !value;
        }

    }
}
