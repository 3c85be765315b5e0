/*
 * Fills one troop row of a battle report from a TroopInfoReport: the arms table entry for its
 * ArmyConfigId gives the translated name, and the involved, dead, injured and surviving counts are
 * each formatted by CommonUtils.Num_CMD.
 */
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Com.Albetro.Cod.Protocol;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.Mail
{
    /// <summary>
    /// One troop of a battle report: its soldiers and what became of them.
    /// </summary>
    public class BattleHeroCell : MonoBehaviour
    {
        [SerializeField]
        protected Text ArmyName;

        [SerializeField]
        protected Text InvolvedText;

        [SerializeField]
        protected Text DeadText;

        [SerializeField]
        protected Text InjuryText;

        [SerializeField]
        protected Text SurviveText;

        public void SetData(TroopInfoReport troop)
        {
            var arms = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(troop.ArmyConfigId);
            // With no arms entry for that id the name text is left as it was, such as the name of
            // a troop set earlier on this cell.
            if (arms != null)
            {
                ArmyName.text = LangUtil.GetString(arms.Name);
            }
            InvolvedText.text = CommonUtils.Num_CMD(troop.Invovled);
            DeadText.text = CommonUtils.Num_CMD(troop.Dead);
            InjuryText.text = CommonUtils.Num_CMD(troop.Injury);
            SurviveText.text = CommonUtils.Num_CMD(troop.Survive);
        }
    }
}
