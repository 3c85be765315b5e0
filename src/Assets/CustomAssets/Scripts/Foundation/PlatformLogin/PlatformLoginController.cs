using System;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.PlatformLogin
{
    /// <summary>
    /// Sign-in through the platforms' accounts. No platform account is reachable from this machine:
    /// set-up succeeds, sign-in fails, and no account is signed in.
    /// </summary>
    public class PlatformLoginController : Singleton<PlatformLoginController>
    {
        public PlatformLogin[] PlatformList = new PlatformLogin[0];

        private readonly Dictionary<int, PlatformLoginInfo> _loginPlatformInfo = new Dictionary<int, PlatformLoginInfo>();

        public void Init(int platformId, Action<PlatformLoginActionType> callback)
        {
            callback(PlatformLoginActionType.Success);
        }

        public void Login(int platformId, Action<PlatformLoginActionType> callback)
        {
            callback(PlatformLoginActionType.Failed);
        }

        /// <summary>
        /// The signed-in account of that platform, or null.
        /// </summary>
        public PlatformLoginInfo GetInfo(int platformId)
        {
            PlatformLoginInfo info;
            _loginPlatformInfo.TryGetValue(platformId, out info);
            return info;
        }

        /// <summary>
        /// The signed-in accounts by platform id.
        /// </summary>
        public Dictionary<int, PlatformLoginInfo> GetLoginPlatformInfo()
        {
            return _loginPlatformInfo;
        }
    }
}
