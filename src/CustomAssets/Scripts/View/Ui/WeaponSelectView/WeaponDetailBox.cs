/*
 * Shows one weapon's details. SetData reads the weapon's config entry for strength and stamina,
 * looks up its skill for the icon and name, and prepares the hidden skill TipsView. It then
 * rebuilds the additional attribute rows from the weapon's SecondAttr by cloning a template cell.
 * Pressing and releasing on the skill's PointerResponser shows and hides the tip. The pointer
 * events are static and shared, so the handlers compare the sender with their own responder, and
 * the subscriptions follow OnEnable and OnDisable.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.View.Ui.WeaponSelectView;
using UnityEngine;
using UnityEngine.UI;


using Com.Albetro.Cod.Protocol;

namespace CustomAssets.Scripts.View.Ui.WeaponSelectView
{
    public class WeaponDetailBox : MonoBehaviour
    {
        [SerializeField]
        protected Image StrengthImg;

        [SerializeField]
        protected Text StrengthTitle;

        [SerializeField]
        protected Text StrengthNum;

        [SerializeField]
        protected Text StrengthDeltaNum;

        [SerializeField]
        protected Image StaminaImg;

        [SerializeField]
        protected Text StaminaTitle;

        [SerializeField]
        protected Text StaminaNum;

        [SerializeField]
        protected Text StaminaDeltaNum;

        [SerializeField]
        protected Text SkillTitle;

        [SerializeField]
        protected Image SkillIcon;

        [SerializeField]
        protected PointerResponser SkillPointerResponser;

        [SerializeField]
        protected Text SkillLevel;

        [SerializeField]
        protected Text SkillName;

        [SerializeField]
        protected TipsView TipsView;

        [SerializeField]
        protected Text AdditiveAtbTitle;

        /// <summary>
        /// The template row. The clean-up loop in SetData skips it, so it survives under
        /// AdditiveAtbList to be cloned again.
        /// </summary>
        [SerializeField]
        protected WeaponAdditiveAtbCell AdditiveAtbCellClone;

        [SerializeField]
        protected Transform AdditiveAtbList;


        WeaponInfo _weaponInfo;

        protected void Start()
        {
            // The tip starts hidden; only a press on the skill shows it.
            TipsView.gameObject.SetActive(false);
        }

        protected void OnEnable()
        {
            PointerResponser.PointerDownEvent += SkillOnPointerDown;
            PointerResponser.PointerUpEvent += SkillOnPointerUp;
        }

        protected void OnDisable()
        {
            PointerResponser.PointerDownEvent -= SkillOnPointerDown;
            PointerResponser.PointerUpEvent -= SkillOnPointerUp;
        }

        private void SkillOnPointerDown(PointerResponser arg1, UnityEngine.EventSystems.PointerEventData arg2)
        {
            // Every PointerResponser raises these same static events, so presses on any other
            // responder are ignored here.
            if (arg1 == SkillPointerResponser)
            {
                TipsView.gameObject.SetActive(true);
            }
        }

        private void SkillOnPointerUp(PointerResponser arg1, UnityEngine.EventSystems.PointerEventData arg2)
        {
            if (arg1 == SkillPointerResponser)
            {
                TipsView.gameObject.SetActive(false);
            }
        }

        public void SetData(WeaponInfo wi)
        {
            _weaponInfo = wi;
            // The delta labels are hidden on every SetData, and nothing in this class shows them
            // again.
            StrengthDeltaNum.gameObject.SetActive(false);
            StaminaDeltaNum.gameObject.SetActive(false);

            StrengthTitle.text = LangUtil.GetString("UI_Weapon_Details_MainAttribute1");
            // Strength and stamina come from the config entry for WeaponConfigId. Two weapons with
            // the same config therefore show the same numbers.
            var weaponConfig = GdsManager.Instance.GetGds<GdsWeaponBasic>().GetItemById(_weaponInfo.WeaponConfigId);
            StrengthNum.text = weaponConfig.Strength.ToString();

            StaminaTitle.text = LangUtil.GetString("UI_Weapon_Details_MainAttribute2");
            StaminaNum.text = weaponConfig.Stamina.ToString();

            SkillTitle.text = LangUtil.GetString("UI_Weapon_Details_SkillTitle");
            // The skill level is fixed at 1, both here and in the tip below.
            SkillLevel.text = "1";
            var pvpSkillList = GdsManager.Instance.GetGds<GdsPVPSkillList>().GetItemById(weaponConfig.WeaponSkillId );

            SkillIcon.sprite = CODUtil.GetSkillSpriteByName(pvpSkillList.Icon);
            SkillName.text = LangUtil.GetString(pvpSkillList.Name);
            TipsView.SetData(weaponConfig.WeaponSkillId, 1, TipsType.Skill);

            AdditiveAtbTitle.text = LangUtil.GetString("UI_Weapon_Details_AdditionalAttributes");
            
            // Old cells are removed before new ones are added, and each goes in as the first
            // sibling, so the rows appear in reverse order of SecondAttr.
            foreach (Transform child in AdditiveAtbList)
            {
                // Only children that carry WeaponAdditiveAtbCell are removed, so other children
                // and the template stay. Destroy is deferred, so removing them while iterating the
                // transform is allowed.
                if (child != AdditiveAtbCellClone.transform && child.GetComponent<WeaponAdditiveAtbCell>() != null)
                {
                    Destroy(child.gameObject);
                }
            }
            // Each entry pairs an attribute id with a percentage. With entries 4:10 and then 7:5,
            // the row for 7 showing "+5%" ends up above the row for 4.
            foreach (var atb in _weaponInfo.SecondAttr)
            {
                var atbCell = AdditiveAtbCellClone.AddChildAsFirstSibling(AdditiveAtbList, null);
                atbCell.SetData(atb.Key, atb.Value);
            }
        }


    }
}
