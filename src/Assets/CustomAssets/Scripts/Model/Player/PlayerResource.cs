/*
 * The player's gold and oil amounts, and the two kinds of diamond currency.
 */
namespace Assets.CustomAssets.Scripts.Model.Player
{
    public class PlayerResource
    {
        public int Gold;
        public int Oil;
        public int GameCurrency;//游戏钻石
        public int RechargeCurrency;//充值钻石
    }
}
