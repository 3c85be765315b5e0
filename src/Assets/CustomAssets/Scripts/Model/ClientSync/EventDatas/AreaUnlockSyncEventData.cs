/*
 * Sync event for unlocking a map area. GetUserAction walks every configured area id that is
 * neither unlocked nor unlocking and returns a NotifyUnlockArea command for the first one whose
 * conditions pass, trying a normal unlock before an instant one. IsEventValid rechecks the
 * conditions for the NotifyUnlockArea field, and DirectUpdate applies it.
 */
using System;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.Gds;
using Com.Albetro.Cod.Protocol;
using Google.Protobuf;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas
{
    public class AreaUnlockSyncEventData : UserActionSyncEventData
    {
        public NotifyUnlockArea NotifyUnlockArea;

        public override CmdWrapper GetUserAction(PlayerData playerData)
        {
            var unlcok = GdsManager.Instance.GetGds<GdsAreaUnlcok>().GetAllItem();
            var keys = unlcok.Keys;
            // Areas are tried in the config dictionary's key order, which decides the chosen area
            // when several qualify.
            foreach (int areaId in keys)
            {
                if (AreaManager.IsAreaUnlocked(playerData, areaId) ||
                    AreaManager.IsAreaUnlocking(playerData, areaId))
                {
                    continue;
                }

                NotifyUnlockArea notifyUnlockArea = new NotifyUnlockArea()
                {
                    AreaId = areaId,
                    IsInstantUnlock = false
                };
                if (AreaManager.CheckUnlockAreaConditions(playerData, notifyUnlockArea) == ErrorCodeConst.Ok)
                {
                    CmdWrapper cmdWrapper = new CmdWrapper()
                    {
                        CmdType = CmdWrapper.Types.CmdType.NotifyUnlockArea,
                        CmdData = notifyUnlockArea.ToByteString(),
                    };

                    Console.WriteLine(playerData.GetPlayerInfo().Data.PlayerId);
                    Console.WriteLine(notifyUnlockArea);
                    return cmdWrapper;
                }

                // Reuses the same message with the instant flag set, so an area whose normal
                // unlock fails can still be offered as an instant unlock.
                notifyUnlockArea.IsInstantUnlock = true;
                if (AreaManager.CheckUnlockAreaConditions(playerData, notifyUnlockArea) ==
                    ErrorCodeConst.Ok)
                {
                    CmdWrapper cmdWrapper = new CmdWrapper()
                    {
                        CmdType = CmdWrapper.Types.CmdType.NotifyUnlockArea,
                        CmdData = notifyUnlockArea.ToByteString(),
                    };

                    Console.WriteLine(playerData.GetPlayerInfo().Data.PlayerId);
                    Console.WriteLine(notifyUnlockArea);
                    return cmdWrapper;
                }
            }

            // Null when no area qualifies in either mode.
            return null;
        }

        public override bool IsEventValid(PlayerData playerData)
        {
            if (!base.IsEventValid(playerData))
            {
                return false;
            }

            // Runs only after the base event check has passed, and uses the conditions check that
            // GetUserAction applied when building the command.
            if (AreaManager.CheckUnlockAreaConditions(playerData, NotifyUnlockArea) !=
                ErrorCodeConst.Ok)
            {
                return false;
            }

            return true;
        }

        protected override void DirectUpdate(PlayerData playerData)
        {
            // Costs are subtracted before UnlockArea runs, and both calls get the same instant
            // flag so they act in the same mode.
            AreaManager.SubAllCost(playerData, NotifyUnlockArea.IsInstantUnlock);
            AreaManager.UnlockArea(playerData, NotifyUnlockArea.AreaId, NotifyUnlockArea.IsInstantUnlock);
        }
    }
}
