using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.ClientSync.Utils;
using Com.Albetro.Cod.Protocol;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas
{
    /// <summary>
    /// Base for the player's own actions. An action that only carries data changes nothing locally;
    /// the others override DirectUpdate. The command and parameter queries describe the actions
    /// that a player could take next; an action that offers none answers null.
    /// </summary>
    public abstract class UserActionSyncEventData : SyncEventData
    {
        protected virtual KeyDependency KeyDependency => null;

        public virtual CmdWrapper GetUserAction(PlayerData playerData)
        {
            return null;
        }

        public virtual List<CmdWrapper> GetAllUsableList(PlayerData playerData)
        {
            return null;
        }

        public virtual ParameterInfo GetParameterInfo(PlayerData playerData, List<KeyValuePair<string, double>> determinedParameters, int index, string key)
        {
            return null;
        }

        protected override void DirectUpdate(PlayerData playerData)
        {
        }
    }
}
