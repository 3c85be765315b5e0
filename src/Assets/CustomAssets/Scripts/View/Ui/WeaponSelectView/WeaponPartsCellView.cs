/*
 * Shows one weapon part slot. An empty slot shows the add button; a filled slot hides it and shows
 * the part's icon, looked up in the GdsWeaponParts config by both part id and quality. The click
 * listener is attached in Start.
 */
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Com.Albetro.Cod.Protocol;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.WeaponSelectView
{
    public class WeaponPartsCellView : MonoBehaviour
    {
        [SerializeField]
        protected Image PartImage;

        [SerializeField]
        protected Button BtnAdd;

        protected WeaponPartInfo WeaponPartInfo;

        public void Start()
        {
            BtnAdd.onClick.AddListener(OnClickAdd);
        }

        private void OnClickAdd()
        {

        }

        public void SetData(WeaponPartInfo weaponPartInfo)
        {
            // On null, the stored WeaponPartInfo keeps its previous value and only visibility
            // changes.
            if (weaponPartInfo == null)
            {
                BtnAdd.gameObject.SetActive(true);
                PartImage.gameObject.SetActive(false);
            }
            else
            {
                BtnAdd.gameObject.SetActive(false);
                PartImage.gameObject.SetActive(true);
                WeaponPartInfo = weaponPartInfo;
                var weaponConfig = GdsManager.Instance.GetGds<GdsWeaponParts>().GetItemById(WeaponPartInfo.WeaponPartConfigId, WeaponPartInfo.WeaponPartQuality);
                PartImage.sprite = CODUtil.GetItemSpriteByName(weaponConfig.IconName);
            }
        }
    }
}
