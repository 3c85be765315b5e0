/*
 * Exposes read-only display values for the player's lord panel. Each getter is computed on every
 * read from the shared PlayerModel.PlayerData and, for the experience bar, from the player level
 * table in GdsManager. Nothing is cached, so every read reflects the current player data.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using UFramework;

namespace Assets.CustomAssets.Scripts.ModelView.Ui.Home
{
    public class LordUiModelView : ModelViewBase
    {
        #region properties

        static PlayerData PlayerDataInstance
        {
            get { return PlayerModel.PlayerData; }
        }

        public string VipString { get { return ("Vip " + PlayerDataInstance.VipLevel); } }

        public string LevelString { get { return PlayerDataInstance.CurrentLevel.ToString(); } }

        public string IconPath { get { return string.Empty; } }

        public string RankIconPath { get { return string.Empty; } }

        public float ExpRate
        {
            get
            {
                // Reads the level-table row at CurrentLevel + 1, clamped into 1 through the row
                // count. For example, level 4 reads row 5, while a level whose next row lies at or
                // past the table's end reads the last row.
                int index = PlayerDataInstance.CurrentLevel + 1;

                if (index <= 1)
                {
                    index = 1;
                }
                else if (index >= GdsManager.Instance.GetGds<GdsPlayerLevelData>().GetAllItem().Count)
                {
                    index = GdsManager.Instance.GetGds<GdsPlayerLevelData>().GetAllItem().Count;
                }

                PlayerLevelData levelDate = GdsManager.Instance.GetGds<GdsPlayerLevelData>().GetItemById(index);
                // The rate is current experience divided by that row's PlayerExp, done in float.
                // It is not clamped to the range 0 to 1.
                float rate = (float)PlayerDataInstance.CurrentExp / levelDate.PlayerExp;

                return rate;
            }
        }

        #endregion

    }

}
