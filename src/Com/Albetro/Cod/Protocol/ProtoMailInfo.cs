/*
 * Reads a mail's Content as a fight or scout report, chosen by its type, and answers two questions
 * from the fight report.
 */
using System.Linq;
using Assets.CustomAssets.Scripts.Model.Player;

namespace Com.Albetro.Cod.Protocol
{
    /// <summary>
    /// The client's reading of a mail's content: a battle or scout report, parsed by the mail's type.
    /// </summary>
    public sealed partial class ProtoMailInfo
    {
        public FightReport BattleContent { get; private set; }

        public ScoutReport ScoutContent { get; private set; }

        public void ParseContent()
        {
            // Any other mail type leaves both reports as they were.
            if (MailType == MailType.BattlePlayer)
            {
                BattleContent = FightReport.Parser.ParseFrom(Content);
            }
            else if (MailType == MailType.Scout)
            {
                ScoutContent = ScoutReport.Parser.ParseFrom(Content);
            }
        }

        public bool SelfAttackSide()
        {
            // ParseContent must have filled BattleContent first; true when the local player's id
            // is among the attackers.
            return BattleContent.AttPlayer.Any(player => player.Uid == PlayerModel.PlayerData.Id);
        }

        public bool HaveDefendsArmy()
        {
            // Any defending player with at least one troop entry counts.
            return BattleContent.DefPlayer.Any(player => player.TroopInfo.Count > 0);
        }
    }
}
