/*
 * Models placing a decoration building at a target cell in the client-side simulator. IsEventValid
 * requires the building's type, resolved from its id, to be a decoration and the target cell to be
 * a valid position for that type. DirectUpdate then places the building with the message's
 * direction. No command is generated automatically.
 */
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.ClientSync.Utils;
using Com.Albetro.Cod.Protocol;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas
{
    /// <summary>
    /// 建筑同步事件(放置)
    /// </summary>
    public class BuildingPlaceSyncEventData : UserActionSyncEventData
    {
        /// <summary>
        /// 协议数据(放置装饰用建筑)
        /// </summary>
        public NotifyPlaceDecorationBuilding NotifyPlaceDecorationBuilding;


        /// <summary>
        /// 判断事件数据是否合法
        /// </summary>
        /// <param name="playerData">当前模拟器中的玩家数据</param>
        /// <returns>合法返回true,不合法返回false</returns>
        public override bool IsEventValid(PlayerData playerData)
        {
            // Base checks run first, and the decoration and position checks are skipped when they
            // fail.
            if (!base.IsEventValid(playerData))
            {
                return false;
            }

            int typeId = playerData.GetTypeIdByBuildingId(NotifyPlaceDecorationBuilding.BuildingId);
            // The building id is passed to the position check along with the target X and Z; the
            // message's Direction is not part of the check.
            return BuildingManager.CheckBuildingDecoration(typeId) &&
                BuildingManager.CheckBuildingPositionVaild(playerData, typeId, NotifyPlaceDecorationBuilding.TargetPosition.X, NotifyPlaceDecorationBuilding.TargetPosition.Z, NotifyPlaceDecorationBuilding.BuildingId);
        }


        /// <summary>
        /// 获取当前事件所对应的玩家指令
        /// </summary>
        /// <param name="playerData">当前模拟器中的玩家数据</param>
        /// <returns>玩家指令</returns>
        public override CmdWrapper GetUserAction(PlayerData playerData)
        {
            // Null means no place command is produced for this event type.
            return null;
        }


        /// <summary>
        /// 直接更新玩家数据
        /// </summary>
        /// <param name="playerData">当前模拟器中的玩家数据</param>
        protected override void DirectUpdate(PlayerData playerData)
        {
            // Target X and Z are cast to int before placement, and the direction is applied as
            // given.
            BuildingManager.PlaceDecorationBuilding(playerData, NotifyPlaceDecorationBuilding.BuildingId, (int)NotifyPlaceDecorationBuilding.TargetPosition.X, (int)NotifyPlaceDecorationBuilding.TargetPosition.Z, NotifyPlaceDecorationBuilding.Direction);
        }
    }
}
