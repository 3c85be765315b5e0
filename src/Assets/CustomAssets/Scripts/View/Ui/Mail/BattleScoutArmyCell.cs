/*
 * Fills one army row of a mail report from an ArmyInfo: the ArmsId is looked up in the arms data
 * table for the localized name and the icon, and the troop count is always formatted into the
 * number text.
 */
using UnityEngine;
using UnityEngine.UI;
using Com.Albetro.Cod.Protocol;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using UFramework;
using Assets.CustomAssets.Scripts.Foundation.Utils;

namespace Assets.CustomAssets.Scripts.View.Ui.Mail
{
    public class BattleScoutArmyCell : MonoBehaviour
    {
        [SerializeField]
        protected Image ArmyIcon;

        [SerializeField]
        protected Text ArmyName;

        [SerializeField]
        protected Text ArmyNum;

        [SerializeField]
        protected Text ArmyLevel;

        public void SetData(ArmyInfo army)
        {
            ArmsData itemById = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(army.ArmsId);
            // With no table entry for ArmsId, the name and icon keep whatever they showed before,
            // and only the count is updated.
            if (itemById != null)
            {
                this.ArmyName.text = LangUtil.GetString(itemById.Name, new string[0]);
                this.ArmyIcon.sprite = CODUtil.GetSpriteByName(itemById.Icon);
            }
            this.ArmyNum.text = CommonUtils.Num_CMD(army.Count);
        }
    }
}
