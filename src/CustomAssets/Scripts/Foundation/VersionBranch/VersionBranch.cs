/*
 * Exposes the serialized Future flag of the VersionBranch singleton as a static property;
 * TicketServerLogin reads it to choose its server host.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using UnityEngine;

namespace CustomAssets.Scripts.Foundation.VersionBranch
{
    public class VersionBranch : Singleton<VersionBranch>
    {
        [SerializeField]
        protected bool Future;

        public static bool IsFuture
        {
            get { return Instance.Future; }
        }
    }
}
