/*
 * Drives the game's start the way a player does, from the first scene through the server select
 * and loading screen to the city, against a local Server that serves the player in player.json.
 * Each test gets its own preferences folder and server. The constructor queues every command type
 * the server receives before Session.BeginStart runs, so the tests can check which requests the
 * client sent and in what order. Dispose hands the same server and folder to Session.EndStart.
 * LoadToStartButton holds the steps up to the start button, so a test can begin from there.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.NativeCaller;
using Assets.CustomAssets.Scripts.Foundation.LoadingProgress;
using Assets.CustomAssets.Scripts.Model.Player;
using Com.Albetro.Cod.Protocol;
using GameServer;
using Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Com.Albetro.Cod.Protocol.CmdWrapper.Types;

namespace Game.Tests
{
    /// <summary>
    /// The start's path as a person takes it: the first scene, the server select, the loading
    /// screen and its items, the login against the server stand-in and the city's home screen.
    /// </summary>
    public class StartTests : IDisposable
    {
        /// <summary>
        /// A new Guid per test instance keeps one test's stored preferences out of the next test's
        /// start.
        /// </summary>
        private readonly string _prefs = Path.Combine(Path.GetTempPath(), "start-tests-" + Guid.NewGuid());
        /// <summary>
        /// Port 0 leaves the choice of port to the system, so the real port is read back from
        /// _server.Port wherever a client must find it.
        /// </summary>
        private readonly Server _server = new Server(0, Path.Combine(AppContext.BaseDirectory, "player.json"));
        /// <summary>
        /// Command types are kept in arrival order; a concurrent queue lets the server's event
        /// write while the test reads.
        /// </summary>
        private readonly ConcurrentQueue<CmdType> _received = new ConcurrentQueue<CmdType>();

        public StartTests()
        {
            // Subscribed before BeginStart so commands sent while the start is being set up are
            // already recorded.
            _server.Received += cmd => _received.Enqueue(cmd.CmdType);
            Session.BeginStart(_server, _prefs);
        }

        internal Server Server
        {
            get { return _server; }
        }

        public void Dispose()
        {
            Session.EndStart(_server, _prefs);
        }

        [Fact]
        public void StartLoadsLogsInThroughTheTicketServerAndShowsTheCityWithTheServersPlayer()
        {
            LoadToStartButton();
            // A rate of 1 means every loading item had finished by the time the start button
            // appeared.
            Assert.Equal(1f, LoadingItemBase.LoadingRate);

            Terminal.Execute("click Loading/LoadingAnimator/StartBtn", TextWriter.Null);
            // Three frames give the click time to take down the loading screen and put up the
            // city.
            PlayerLoop.RunFrames(3);

            Assert.Null(GameObject.Find("Loading/LoadingAnimator"));
            var can = GameObject.Find("UiRoot/GameGui/PveHomeNewView/ResourceUiView/CanTxt").GetComponent<Text>();
            // The bar counts up to the player's resources over a moment.
            Assert.True(PlayerLoop.RunUntil(() => can.text == "5K", 10), can.text);
            Assert.Equal("1", GameObject.Find("UiRoot/GameGui/PveHomeNewView/LordUiView/LevelText").GetComponent<Text>().text);
            Assert.NotNull(GameObject.Find("City/building_1"));
            Assert.Equal("Commander", PlayerModel.PlayerData.Name);
            Assert.True(Utility.ServerTimeReady);
            // Only the two login requests are kept, so other traffic in between does not matter;
            // Take(2) then requires the server info request to come first and the login second.
            var order = _received.Where(cmd => cmd == CmdType.ReqGetLoginServerInfo || cmd == CmdType.ReqLogin).ToList();
            Assert.Equal(new[] { CmdType.ReqGetLoginServerInfo, CmdType.ReqLogin }, order.Take(2));
        }

        [Fact]
        public void AReleaseBuildWithAStoredGameServerLogsInThereWithoutTheTicketServer()
        {
            // With the release flag and a stored host and port, the start must skip the server
            // select and the ticket request, as the asserts below check.
            SystemGlobalSettings.IsRelease = true;
            PlayerPrefs.SetString("LastGameServerHostName", IPAddress.Loopback.ToString());
            // The stored port must be the one this test's server actually got, since it was opened
            // on port 0.
            PlayerPrefs.SetInt("LastGameServerPort", _server.Port);

            FirstScene.Build(TableAssets.Load(TableAssets.FindResources(null)));

            Assert.True(PlayerLoop.RunUntil(() => GameObject.Find("Loading/LoadingAnimator/StartBtn") != null, 30));
            Assert.Null(GameObject.Find("Loading/ServerSelect"));

            Assert.Contains(CmdType.ReqLogin, _received);
            Assert.DoesNotContain(CmdType.ReqGetLoginServerInfo, _received);
        }

        internal static void LoadToStartButton()
        {
            FirstScene.Build(TableAssets.Load(TableAssets.FindResources(null)));
            // Two frames let the server select appear before its Confirm button is clicked.
            PlayerLoop.RunFrames(2);
            Terminal.Execute("click Loading/ServerSelect/Confirm", TextWriter.Null);
            // RunUntil stops when the start button exists or the limit of 30 runs out; its result
            // is asserted so that a load that never finishes fails here.
            Assert.True(PlayerLoop.RunUntil(() => GameObject.Find("Loading/LoadingAnimator/StartBtn") != null, 30));
        }
    }
}
