/*
 * Models collecting a building's produced resources in the client-side simulator. IsEventValid
 * looks up the building by id, caches it in _buildingInfo and checks that it can be collected.
 * DirectUpdate collects from that cached building, so IsEventValid must run on the same instance
 * first. GetUserAction picks the first collectable building the player owns.
 */
using System;
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.ClientSync.Utils;
using Com.Albetro.Cod.Protocol;
using Google.Protobuf;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas
{
    /// <summary>
    /// 建筑同步事件(收益收集)
    /// </summary>
    public class BuildingResourceCollectSyncEventData : UserActionSyncEventData
    {
        /// <summary>
        /// 协议数据(收集资源通知)
        /// </summary>
        public NotifyBuildingResourceRec NotifyBuildingResourceRec;

        /// <summary>
        /// 待收集资源的建筑
        /// </summary>
        private BuildingInfo _buildingInfo;


        /// <summary>
        /// 判断事件数据是否合法
        /// </summary>
        /// <param name="playerData">当前模拟器中的玩家数据</param>
        /// <returns>合法返回true,不合法返回false</returns>
        public override bool IsEventValid(PlayerData playerData)
        {
            if (!base.IsEventValid(playerData))
            {
                return false;
            }

            // The lookup result is stored for DirectUpdate; if this call has not run, DirectUpdate
            // uses whatever was cached earlier, which is null on a fresh instance.
            _buildingInfo = playerData.GetBuildingInfoById(NotifyBuildingResourceRec.BuildingId);
            return BuildingManager.CheckBuildingResourceCollect(playerData, _buildingInfo);
        }


        /// <summary>
        /// 获取当前事件所对应的玩家指令
        /// </summary>
        /// <param name="playerData">当前模拟器中的玩家数据</param>
        /// <returns>玩家指令</returns>
        public override CmdWrapper GetUserAction(PlayerData playerData)
        {
            // Buildings are tried in BuildData order, and the first that passes the collect check
            // is used.
            foreach (BuildingInfo buildingInfo in playerData.BuildData)
            {
                if (BuildingManager.CheckBuildingResourceCollect(playerData, buildingInfo))
                {
                    NotifyBuildingResourceRec notifyBuildingResourceRec = new NotifyBuildingResourceRec { BuildingId = buildingInfo.BuildingId };
                    CmdWrapper ret = new CmdWrapper { CmdType = CmdWrapper.Types.CmdType.NotifyBuildingResourceRec, CmdData = notifyBuildingResourceRec.ToByteString() };

                    // Logs the player id and the message to the console before returning.
                    Console.WriteLine(playerData.GetPlayerInfo().Data.PlayerId);
                    Console.WriteLine(notifyBuildingResourceRec);

                    return ret;
                }
            }
            // Null means no building currently passes the collect check.
            return null;
        }


        /// <summary>
        /// 直接更新玩家数据
        /// </summary>
        /// <param name="playerData">当前模拟器中的玩家数据</param>
        protected override void DirectUpdate(PlayerData playerData)
        {
            // Uses the building cached by the last IsEventValid call rather than looking up the
            // message's building id again.
            BuildingManager.BuildingResourceCollect(playerData, _buildingInfo);
        }
    }
}
