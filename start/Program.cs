using System;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;

namespace Start
{
    /// <summary>
    /// The host's part of the first scene. The setting GAME_RESOURCES may name the Resources
    /// folder.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var tables = TableAssets.Load(TableAssets.FindResources(Environment.GetEnvironmentVariable("GAME_RESOURCES")));
            GdsManager.Instance.ReadFileDataFunc = name => tables[name];
            GdsManager.Instance.InitGds();
        }
    }
}
