/*
 * Fills a weapon card with the weapon's name, quality, level, strength, stamina, power, icon and
 * secondary attributes. It can also show how another weapon's strength and stamina differ from
 * this one. The SetData overloads and SetCompareData store the two WeaponInfo fields and then
 * repaint through RefreshView, which in turn fills the attribute rows through RefreshProp.
 * OnEnable adds the info-button listeners and repaints; OnDisable removes the same listeners. Both
 * info buttons open the weapon select window for the stored weapon.
 */
using System;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using CustomAssets.Scripts.Foundation.VersionBranch;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.View.Building;
using Assets.CustomAssets.Scripts.View.Ui.Components;
using Assets.CustomAssets.Scripts.View.UiManager;
using Com.Albetro.Cod.Protocol;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.WeaponSelectView
{
    public class WeaponPropPartView : MonoBehaviour
    {

        [SerializeField] protected Text Title_txt;
        [SerializeField] protected Text Name_txt;
        [SerializeField] protected Text Qualitytext;
        [SerializeField] protected Text QualityNametext;
        [SerializeField] protected Text PowerNumText;
        [SerializeField] protected Text StrengthNameText;
        [SerializeField] protected Text StrengthCurText;
        [SerializeField] protected Text StrengthAddText;
        [SerializeField] protected Text StamiaNameText;
        [SerializeField] protected Text StamiaCurText;
        [SerializeField] protected Text StamiaAddText;
        [SerializeField] protected Image StrengthUpImage;
        [SerializeField] protected Image StrengthDownImage;
        [SerializeField] protected Image StamiaUpImage;
        [SerializeField] protected Image StamiaDownImage;
        [SerializeField] protected GameObject[] PropItem;
        [SerializeField] protected Button InfoBtn;
        [SerializeField] protected Button weaponInfoBtn;
        [SerializeField] protected Image Icon;
        [SerializeField] protected Image QualityIcon;
        /// <summary>
        /// This is the weapon being displayed. While it is null, RefreshView returns without
        /// touching the UI.
        /// </summary>
        private WeaponInfo M_WeaqponInfo;
        /// <summary>
        /// Optional weapon to compare against; when it is null or has no base config, the delta
        /// texts are hidden.
        /// </summary>
        private WeaponInfo M_CompareWeaponInfo;

        /// <summary>
        /// OnDisable removes exactly these listeners, so enabling the card again does not stack
        /// duplicate handlers; the refresh repaints whatever data is stored.
        /// </summary>
        private void OnEnable()
        {
            if (InfoBtn)
            {
                InfoBtn.onClick.AddListener(OnClickInfoBtn);
            }

            if (weaponInfoBtn)
            {
                weaponInfoBtn.onClick.AddListener(OnClickInfoBtn);
            }

            RefreshView();
        }

        /// <summary>
        /// The city view's UI model type is set to Weapon before the window opens, and the stored
        /// weapon is passed as the window data.
        /// </summary>
        private void OnClickInfoBtn()
        {
            CityView.CurUiModelType = UIModelType.Weapon;
            CODWindowManager.Instance.Open(UiViewEnum.WeaponSelectView, M_WeaqponInfo);
        }

        private void LoadSceneCompletFromWeapon(string obj)
        {
            CODWindowManager.Instance.Open(UiViewEnum.WeaponSelectView, M_WeaqponInfo);
        }

        /// <summary>
        /// Every attribute row is hidden first, so rows used by a previous weapon with more
        /// attributes do not stay visible.
        /// </summary>
        private void CleanPropUI()
        {
            foreach (var Item in PropItem)
            {
                Item.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Rows are filled in the order SecondAttr enumerates. Filling stops when the rows run out,
        /// so with 5 attributes and 3 rows only the first 3 appear.
        /// </summary>
        private void RefreshProp()
        {
            CleanPropUI();
            var atkAttr = M_WeaqponInfo.SecondAttr;
            if (atkAttr.Count <= 0 || PropItem.Length <= 0)
            {
                return;
            }

            var Index = 0;
            foreach (var item in atkAttr)
            {
                var prop = PropItem[Index];
                prop.gameObject.SetActive(true);
                // Each row object must have children named "NameText" and "NumText" that carry
                // Text components.
                var namtText = prop.transform.Find("NameText").GetComponent<Text>();
                var numText = prop.transform.Find("NumText").GetComponent<Text>();

                var data = M_WeaqponInfo.GetCurAdditiveAtbByEffectId(item.Key);
                // When there is no effect data for the key, the name text is left as it was.
                if (data != null)
                {
                    namtText.text = LangUtil.GetString(data.Descript);
                }

                // The value is shown as a signed percentage; a value of 12 displays "+12%".
                numText.text = "+" + item.Value + "%";

                Index += 1;
                if (Index >= PropItem.Length)
                {
                    return;
                }
            }
        }

        private void RefreshView()
        {
            if (M_WeaqponInfo == null)
            {
                return;
            }

            var baseData = M_WeaqponInfo.getWeaponBasic();
            if (baseData == null)
            {
                return;
            }

            // The rarity colour from this quality is applied to the name, the quality name and the
            // level text.
            var Quality = M_WeaqponInfo.getCurrentQuality();
            Name_txt.text = LangUtil.GetString(baseData.Name);
            Name_txt.color = CODUtil.GetColorByRare(Quality);

            StrengthCurText.text = M_WeaqponInfo.GetCurrentStrength().ToString();
            StamiaCurText.text = M_WeaqponInfo.GetCurrentStamia().ToString();
            PowerNumText.text = M_WeaqponInfo.GetCurrentPower().ToString();

            // The quality name and quality icon are optional on the prefab; when they are
            // unassigned, their fields are skipped.
            if (QualityNametext != null)
            {
                QualityNametext.text = M_WeaqponInfo.GetQualityName();
                QualityNametext.color = CODUtil.GetColorByRare(Quality);
            }
            if (QualityIcon != null)
            {
                QualityIcon.sprite = CODUtil.GetSpriteByRare(Quality);
            }

            // VersionBranch.IsFuture only switches the second argument passed to
            // GetWeaponSpriteByName.
            if (VersionBranch.IsFuture)
            {
                Icon.sprite = CODUtil.GetWeaponSpriteByName(M_WeaqponInfo.getWeaponBasic().IconName, false);
            }
            else
            {
                Icon.sprite = CODUtil.GetWeaponSpriteByName(M_WeaqponInfo.getWeaponBasic().IconName, true);
            }
                
            // The level suffix appears only above level 0; level 3 shows "+3", and level 0 leaves
            // the text empty.
            if (M_WeaqponInfo.WeaponLevel > 0)
            {
                Qualitytext.text = "+" + M_WeaqponInfo.WeaponLevel;
                Qualitytext.color = CODUtil.GetColorByRare(Quality);
            }
            else
            {
                Qualitytext.text = string.Empty;
            }

            if (M_CompareWeaponInfo != null && M_CompareWeaponInfo.getWeaponBasic() != null)
            {
                // Deltas are computed as the compare weapon minus the shown weapon. With strength
                // 120 shown and 150 compared, the delta is 30: the text reads "30" and the up
                // arrow shows. The text holds the absolute value, and the arrows carry the sign. A
                // delta of zero hides the text and both arrows.
                var strengthAdd = M_CompareWeaponInfo.GetCurrentStrength() - M_WeaqponInfo.GetCurrentStrength();
                var stamiaAdd = M_CompareWeaponInfo.GetCurrentStamia() - M_WeaqponInfo.GetCurrentStamia();

                StrengthAddText.text = Math.Abs(strengthAdd).ToString();
                StamiaAddText.text = Math.Abs(stamiaAdd).ToString();
                StrengthAddText.gameObject.SetActive(strengthAdd != 0);
                StamiaAddText.gameObject.SetActive(stamiaAdd != 0);
                // The arrow images are optional, so each one is checked before it is toggled.
                if (StrengthUpImage)
                {
                    StrengthUpImage.gameObject.SetActive(strengthAdd > 0);
                }
                if (StrengthDownImage)
                {
                    StrengthDownImage.gameObject.SetActive(strengthAdd < 0);
                }
                    
                if (StamiaUpImage)
                {
                    StamiaUpImage.gameObject.SetActive(stamiaAdd > 0);
                }
                if (StamiaDownImage)
                {
                    StamiaDownImage.gameObject.SetActive(stamiaAdd < 0);
                }
            }
            else
            {
                StrengthAddText.gameObject.SetActive(false);
                StamiaAddText.gameObject.SetActive(false);
            }

            RefreshProp();
        }

        /// <summary>
        /// This overload replaces only the shown weapon and keeps any comparison weapon already
        /// stored.
        /// </summary>
        public void SetData(WeaponInfo info)
        {
            M_WeaqponInfo = info;
            RefreshView();
        }

        public void SetData(WeaponInfo info, WeaponInfo compareInfo)
        {
            M_WeaqponInfo = info;
            M_CompareWeaponInfo = compareInfo;
            RefreshView();
        }

        /// <summary>
        /// This replaces only the comparison weapon and repaints against the weapon already stored.
        /// </summary>
        public void SetCompareData(WeaponInfo info)
        {
            M_CompareWeaponInfo = info;
            RefreshView();
        }

        protected void OnDisable()
        {
            if (InfoBtn)
            {
                InfoBtn.onClick.RemoveListener(OnClickInfoBtn);
            }
            if (weaponInfoBtn)
            {
                weaponInfoBtn.onClick.RemoveListener(OnClickInfoBtn);
            }
        }
    }
}
