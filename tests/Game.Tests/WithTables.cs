using System;
using System.Reflection;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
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
            ForgetHospital();
        }

        public virtual void Dispose()
        {
            GdsManager.Instance.OnRestartGame();
            GdsManager.Instance.ReadFileDataFunc = null;
            GdsManager.Instance.LoadGdsFinish = false;
            ForgetHospital();
        }

        // PlayerData keeps the hospital it finds in a static, which would outlive a test's player.
        private static void ForgetHospital()
        {
            typeof(PlayerData).GetField("_buildHospitalMax", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
    }
}
