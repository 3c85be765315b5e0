/*
 * Shows one weapon's details and the requirements for upgrading it to the next level, all taken
 * from ModelView.CurrentData. Start wires the back, equip and upgrade buttons and sets the
 * localized title. Refresh looks up the next level's upgrade config. When there is none it shows
 * only the details and the model. When there is one it also fills the lucky bar, the four part
 * cells and the upgrade button from the player's parts. The two response handlers decode protobuf
 * payloads and write the results into PlayerModel.PlayerData.
 */
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.ModelView.Ui.Weapon;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.View.Ui.Components;
using Com.Albetro.Cod.Protocol;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.WeaponSelectView
{
    public class WeaponSelectView : Foundation.ModelView.Window<WeaponSelectModelView>
    {
        [SerializeField] protected Button BackBtn;
        [SerializeField] protected Text TitleText;
        [SerializeField] protected global::CustomAssets.Scripts.View.Ui.WeaponSelectView.WeaponDetailBox DetailBox;
        [SerializeField] protected Button EquipBtn;
        [SerializeField] protected WeaponModelBox ModelsBox;
        [SerializeField] protected Text LuckyTxt;
        [SerializeField] protected Slider LuckyBar;
        [SerializeField] protected WeaponPartsCellView PartCell1;
        [SerializeField] protected WeaponPartsCellView PartCell2;
        [SerializeField] protected WeaponPartsCellView PartCell3;
        [SerializeField] protected WeaponPartsCellView PartCell4;
        [SerializeField] protected List<WeaponPartsCellView> WeaponPartsList;
        [SerializeField] protected Button UpGradeBtn;

        private void OnEnable()
        {
        }

        private void OnDisable()
        {
        }

        /// <summary>
        /// Listeners are added here and never removed, so they are registered once per component
        /// lifetime.
        /// </summary>
        private void Start()
        {
            BackBtn.onClick.AddListener(OnBackClick);
            EquipBtn.onClick.AddListener(OnEquipClick);
            UpGradeBtn.onClick.AddListener(OnUpgradeClick);
            TitleText.text = LangUtil.GetString("UI_Weapon_Details_Title");
        }

        private void OnEquipClick()
        {
        }

        /// <summary>
        /// Decodes a ResWeaponUp payload, replaces the hero data in player data with its HeroInfo,
        /// then closes the window.
        /// </summary>
        private void BackMsg(byte[] obj)
        {
            var result = ResWeaponUp.Parser.ParseFrom(obj);
            PlayerModel.PlayerData.UpdateHeroData(result.HeroInfo, true);
            OnBackClick();
        }

        private void OnUpgradeClick()
        {
        }

        /// <summary>
        /// Decodes a ResWeaponUpgrade payload and stores its WeaponInfo in player data; this method
        /// does not repaint the window.
        /// </summary>
        private void UpgradeBackMsg(byte[] obj)
        {
            var result = ResWeaponUpgrade.Parser.ParseFrom(obj);
            PlayerModel.PlayerData.UpdateWeaponInfo(result.WeaponInfo, true);
        }

        private void OnBackClick()
        {
            Close(WindowAni.CloseAniNone);
        }

        /// <summary>
        /// Every lookup here targets the level after the current one, so a weapon at level 3 reads
        /// the level-4 upgrade row.
        /// </summary>
        protected override void Refresh(object dataChangedInfos = null)
        {
            LuckyTxt.text = @LangUtil.GetString("UI_Weapon_Details_Success");
            // GetItemById returns null for WeaponLevel + 1 when there is no next level; then only
            // the details and model are shown.
            var nextUpgrade = GdsManager.Instance.GetGds<GdsWeaponUpgrade>()
                .GetItemById(ModelView.CurrentData.WeaponLevel + 1);
            if (nextUpgrade == null)
            {
                UpGradeBtn.gameObject.SetActive(false);
                DetailBox.SetData(ModelView.CurrentData);
                ModelsBox.SetData(ModelView.CurrentData);
                return;
            }
            // The success rate combines the target level with the weapon's stored Lucky value.
            LuckyBar.value = EquipManager.GetWeaponLuckyRate(ModelView.CurrentData.WeaponLevel + 1,
                ModelView.CurrentData.Lucky);
            // The quality required by the next level filters every part lookup below.
            var parts = nextUpgrade.PartsQuality;

            var weaponBasic = GdsManager.Instance.GetGds<GdsWeaponBasic>().GetItemById(ModelView.CurrentData.WeaponConfigId);
            // The four part slots come from the weapon's base config: for each slot's part id,
            // player data returns its matching part info at the required quality, and that is
            // shown in the cell of the same number.
            var parts1 =
                PlayerModel.PlayerData.GetFirstWeaponPartInfo(weaponBasic.PartsId1, parts);
            var parts2 =
                PlayerModel.PlayerData.GetFirstWeaponPartInfo(weaponBasic.PartsId2, parts);
            var parts3 =
                PlayerModel.PlayerData.GetFirstWeaponPartInfo(weaponBasic.PartsId3, parts);
            var parts4 =
                PlayerModel.PlayerData.GetFirstWeaponPartInfo(weaponBasic.PartsId4, parts);

            PartCell1.SetData(parts1);
            PartCell2.SetData(parts2);
            PartCell3.SetData(parts3);
            PartCell4.SetData(parts4);
            // The upgrade button appears only when EquipManager reports enough parts in player
            // data for the target level.
            UpGradeBtn.gameObject.SetActive(EquipManager.IsWeaponPartEnough(PlayerModel.PlayerData, ModelView.CurrentData.WeaponConfigId,
                ModelView.CurrentData.WeaponLevel + 1));
            // The details and the model are set in both branches, so they refresh whether or not a
            // next level exists.
            DetailBox.SetData(ModelView.CurrentData);

            ModelsBox.SetData(ModelView.CurrentData);
        }
    }
}
