using System;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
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
        }

        public virtual void Dispose()
        {
            GdsManager.Instance.OnRestartGame();
            GdsManager.Instance.ReadFileDataFunc = null;
            GdsManager.Instance.LoadGdsFinish = false;
        }
    }
}
