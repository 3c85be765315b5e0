/*
 * Shows one extra weapon attribute as a row: its localized description from the additive attribute
 * table, and its value as a percentage.
 */
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.WeaponSelectView
{
    public class WeaponAdditiveAtbCell : MonoBehaviour
    {
        [SerializeField]
        protected Text AtbDesc;

        [SerializeField]
        protected Text AtbValue;

        public void SetData(int atbId, int atbValue)
        {
            AtbDesc.text = LangUtil.GetString( GdsManager.Instance.GetGds<GdsWeaponAdditiveAtbList>().GetItemById(atbId).Descript);
            // A value of 12 shows as "+12%"; the plus sign is added whatever the value.
            AtbValue.text = "+" + atbValue + "%";
        }
    }
}
