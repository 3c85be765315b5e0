/*
 * Models taking a placed decoration building back in the client-side simulator: IsEventValid
 * resolves the building's type from its id and requires it to be a decoration, then DirectUpdate
 * picks that building up through BuildingManager. No command is generated automatically.
 */
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.ClientSync.Utils;
using Com.Albetro.Cod.Protocol;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas
{
    /// <summary>
    /// 建筑同步事件(收回)
    /// </summary>
    public class BuildingPickupSyncEventData : UserActionSyncEventData
    {
        /// <summary>
        /// 协议数据(收回装饰用建筑)
        /// </summary>
        public NotifyPickUpDecorationBuilding NotifyPickUpDecorationBuilding;


        /// <summary>
        /// 判断事件数据是否合法
        /// </summary>
        /// <param name="playerData">当前模拟器中的玩家数据</param>
        /// <returns>合法返回true,不合法返回false</returns>
        public override bool IsEventValid(PlayerData playerData)
        {
            // Base checks run first, and the decoration check is skipped when they fail.
            if (!base.IsEventValid(playerData))
            {
                return false;
            }

            // Only the building's type is checked; no position is involved in a pickup.
            int typeId = playerData.GetTypeIdByBuildingId(NotifyPickUpDecorationBuilding.BuildingId);
            return BuildingManager.CheckBuildingDecoration(typeId);
        }


        /// <summary>
        /// 获取当前事件所对应的玩家指令
        /// </summary>
        /// <param name="playerData">当前模拟器中的玩家数据</param>
        /// <returns>玩家指令</returns>
        public override CmdWrapper GetUserAction(PlayerData playerData)
        {
            // Null means no pickup command is produced for this event type.
            return null;
        }


        /// <summary>
        /// 直接更新玩家数据
        /// </summary>
        /// <param name="playerData">当前模拟器中的玩家数据</param>
        protected override void DirectUpdate(PlayerData playerData)
        {
            BuildingManager.PickupDecorationBuilding(playerData, NotifyPickUpDecorationBuilding.BuildingId);
        }
    }
}
