/*
 * Fills a popup for the arms entry held in ModelView.CurrentArms. Start runs once: it localizes
 * the fixed labels and wires the close button. Refresh writes the attack and armor type names, the
 * description and six numeric stats. LblProps and TxtProps are paired by index in the same
 * six-entry order, so the label text and the value text line up.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.ModelView.Ui;
using UnityEngine;
using UnityEngine.UI;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using UFramework;

namespace Assets.CustomAssets.Scripts.View.Ui.SoLdierProduction
{
    public class SoldierLevelInfoView : Window<SoldierInfoModelView>
    {
        public Button BtnClose;

        public Text LblAttack;
        public Text TxtAttack;

        public Text LblDefend;
        public Text TxtDefend;

        public Text TxtDesc;
        public Text[] LblProps;
        public Text[] TxtProps;

        protected override void Awake()
        {
            base.Awake();

        }

        private void Start()
        {
            LblAttack.text = LangUtil.GetString("UI_Army_Info_Strenth");
            LblDefend.text = LangUtil.GetString("UI_Army_Info_Armor");

            // These keys must stay in the order Refresh fills TxtProps: population, HP, power,
            // attack distance, attack speed, move speed. Because i indexes this array, LblProps
            // may hold at most six entries.
            string[] item = new string[]
            {
                "UI_Army_Info_Population",
                "UI_Army_Info_Life",
                "UI_Army_Info_Hurt",
                "UI_Army_Info_Range",
                "UI_Army_Info_Inertia",
                "UI_Army_Info_Speed",
            };
            int i = 0;
            foreach (Text text in LblProps)
            {
                text.text = LangUtil.GetString(item[i++]);
            }

            BtnClose.onClick.AddListener(OnBtnClose);
        }

        private void OnBtnClose()
        {
            Close(WindowAni.CloseAniNone);
        }

        #region override
        private void OnEnable()
        {

        }

        private void OnDisable()
        {

        }

        protected override void Refresh(object dataChangedInfos)
        {
            ArmsData info = ModelView.CurrentArms;
            // With no arms entry selected, Refresh returns early and the texts from the previous
            // refresh stay on screen.
            if (info == null)
            {
                return;
            }

            string name = GdsManager.Instance.GetGds<GdsAttackType>().GetItemById(info.DamageType).Name;
            TxtAttack.text = LangUtil.GetString(name);

            // The armor type id is looked up in the same GdsAttackType table as the damage type,
            // so both ids must exist in that table.
            name = GdsManager.Instance.GetGds<GdsAttackType>().GetItemById(info.ArmorType).Name;
            TxtDefend.text = LangUtil.GetString(name);

            TxtDesc.text = LangUtil.GetString(info.Description);
            // TxtProps needs at least six elements, and indexes 0 to 5 must match the label keys
            // set in Start.
            TxtProps[0].text = info.PopulationCost.ToString();
            TxtProps[1].text = info.HP.ToString();
            TxtProps[2].text = info.Power.ToString();
            TxtProps[3].text = info.AttackDistance.ToString();
            TxtProps[4].text = info.AttackSpeed.ToString();
            TxtProps[5].text = info.MoveSpeed.ToString();
        }
        #endregion
    }
}
