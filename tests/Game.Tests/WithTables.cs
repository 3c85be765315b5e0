using System;
using System.Reflection;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.Player;
using Start;

namespace Game.Tests
{
    /// <summary>
    /// Loads the shipped tables into GdsManager through the asset step, and clears them after.
    /// </summary>
    public abstract class WithTables : IDisposable
    {
        protected WithTables()
        {
            var tables = TableAssets.Load(TableAssets.FindResources(null));
            GdsManager.Instance.ReadFileDataFunc = name => tables[name];
            GdsManager.Instance.InitGds();
            ForgetPlayer();
        }

        public virtual void Dispose()
        {
            GdsManager.Instance.OnRestartGame();
            GdsManager.Instance.ReadFileDataFunc = null;
            GdsManager.Instance.LoadGdsFinish = false;
            ForgetPlayer();
        }

        // The shared PlayerData keeps the first player info it is given, and the hospital it finds in a static;
        // both would outlive a test's player.
        private static void ForgetPlayer()
        {
            typeof(PlayerData).GetField("_playerinfo", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(typeof(PlayerModel).GetField("PlayerDataField", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null), null);
            typeof(PlayerData).GetField("_buildHospitalMax", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
    }
}
