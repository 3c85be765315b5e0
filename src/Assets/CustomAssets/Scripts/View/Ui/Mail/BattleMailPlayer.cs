using System.Linq;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using Com.Albetro.Cod.Protocol;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.Mail
{
    /// <summary>
    /// One side of a battle report: its name, the troops it lost and the enemies it killed.
    /// </summary>
    public class BattleMailPlayer : MonoBehaviour
    {
        [SerializeField] protected Text NameTxt;
        [SerializeField] protected Text LossTxt;
        [SerializeField] protected Text KillTxt;

        public void SetData(FightReport.Types.FightPlayer player)
        {
            NameTxt.text = player.Name;
            LossTxt.text = player.TroopInfo.Sum(troop => troop.Dead).ToString();
            KillTxt.text = player.TroopInfo.Sum(troop => troop.Kill).ToString();
        }

        /// <summary>
        /// The player's side of a battle with a monster, or with isMonster the monster's.
        /// </summary>
        public void SetMonsterReportData(MonsterReport report, bool isMonster = false)
        {
            NameTxt.text = isMonster
                ? LangUtil.GetString(GdsManager.Instance.GetGds<GdsMonster>().GetItemById(report.ConfigId).Name)
                : PlayerModel.PlayerData.Name;
            LossTxt.text = (isMonster ? report.MonsterLoss : report.PlayerLoss).Dead.ToString();
            KillTxt.text = (isMonster ? report.PlayerLoss : report.MonsterLoss).Dead.ToString();
        }
    }
}
