/*
 * Describes an item-use action. Validation checks that the player holds Count of item Id, and the
 * local update consumes those items and then posts an item-update event. GetUserAction builds its
 * request from the player's inventory rather than from these fields.
 */
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.Gds;
using Com.Albetro.Cod.Protocol;
using UFramework;
using Google.Protobuf;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas
{
    public class UseItemSyncEventData : UserActionSyncEventData
    {
        public long Id;

        public int Count;

        public UseItemSyncEventData()
        {
        }

        public override bool IsEventValid(PlayerData playerData)
        {
            if (!base.IsEventValid(playerData))
            {
                return false;
            }
            if (!ItemSyncManager.CheckNum(playerData, Id, Count))
            {
                return false;
            }
            return true;
        }

        public override CmdWrapper GetUserAction(PlayerData playerData)
        {
            // Returns a request for the first inventory entry whose configured Function equals 1,
            // asking to use that entry's whole Count under the entry's Id. Entries without
            // configuration are skipped, and null is returned when none match.
            foreach (var item in playerData.ItemData)
            {
                Item itemConfig = GdsManager.Instance.GetGds<GdsItem>().GetItemById(item.ItemId);
                if (itemConfig == null || itemConfig.Function != 1)
                {
                    continue;
                }
                ReqUseItem reqUseItem = new ReqUseItem
                {
                    Id = item.Id,
                    Count = item.Count
                };
                CmdWrapper action = new CmdWrapper
                {
                    CmdType = CmdWrapper.Types.CmdType.ReqUseItem,
                    CmdData = reqUseItem.ToByteString()
                };
                System.Console.WriteLine(playerData.GetPlayerInfo().Data.PlayerId);
                System.Console.WriteLine(reqUseItem);
                return action;
            }
            return null;
        }

        protected override void DirectUpdate(PlayerData playerData)
        {
            ItemSyncManager.UseUserItem(playerData, Id, Count);
            // Posted only after the inventory change has been applied.
            FunUtil.SafePostEvent(EventHelper.ItemUpdate);
        }
    }
}
