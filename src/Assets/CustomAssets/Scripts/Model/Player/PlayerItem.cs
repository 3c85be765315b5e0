/*
 * Holds an item id and how many of that item the player has.
 */
namespace Assets.CustomAssets.Scripts.Model.Player
{
    public class PlayerItem
    {
        public int ItemId;
        public int ItemNum;

        public PlayerItem()
        {
        }
    }
}
