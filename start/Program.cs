using System;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Start
{
    /// <summary>
    /// The host: `start HOST PORT` points the game at the game server there, builds the first
    /// scene and hands the player loop to the terminal. The setting GAME_RESOURCES may name the
    /// Resources folder.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var resources = TableAssets.FindResources(Environment.GetEnvironmentVariable("GAME_RESOURCES"));
            Resources.Folder = resources;
            PointAtServer(args[0], int.Parse(args[1]));
            SceneManager.SceneBuilder = SceneRoots.Build;
            FirstScene.Build(TableAssets.Load(resources));
            PlayerLoop.RunFrames(2);
            Terminal.Run(Console.In, Console.Out);
        }

        /// <summary>
        /// The server that the server select screen offers first.
        /// </summary>
        public static void PointAtServer(string host, int port)
        {
            PlayerPrefs.SetString("LoginUrlKey", host);
            PlayerPrefs.SetInt("LoginPortKey", port);
        }
    }
}
