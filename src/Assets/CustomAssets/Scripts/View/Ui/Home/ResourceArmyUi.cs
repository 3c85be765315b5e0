/*
 * Shows the player's total troop count for the army type set on _armyType, refreshing on enable
 * and again each time ArmyDataUpdateAction fires while the object is active.
 */
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.Player;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.Home
{
    /// <summary>
    /// 兵种数量界面
    /// </summary>
    public class ResourceArmyUi : MonoBehaviour
    {
        [SerializeField] protected Text NumTxt;

        /// <summary>
        /// 兵种类型
        /// </summary>
        public int _armyType;


        protected void OnEnable()
        {
            Refresh();
            EventHelper.ArmyDataUpdateAction += ArmyDataUpdate;

        }

        protected void OnDisable()
        {
            // This removal pairs with the subscription in OnEnable, so a disabled view is not
            // refreshed by later army events.
            EventHelper.ArmyDataUpdateAction -= ArmyDataUpdate;
            
        }
        #region EventDelegates
        private void ArmyDataUpdate()
        {
            Refresh();
        }
        #endregion
        

        public void Refresh()
        {
            //计算兵种数量
            int total = ArmyManager.GetCountByArmyType(PlayerModel.PlayerData,_armyType);
            //各自兵种的数量
            NumTxt.text = total.ToString();
        }

    }
}
