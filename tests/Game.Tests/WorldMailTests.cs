/*
 * Tests mail, world points and marches against a local Server over a real client connection, on
 * top of the tables that WithTables loads. The constructor starts a session on this test's UiRoot
 * and loads the player from the same player.json the server uses, so both sides agree on ids and
 * coordinates. It then starts the server and connects the PomeloClient. Only after a heartbeat has
 * been answered does a test begin, so that server pushes have a connection to go out on. Dispose
 * clears the UI, the session, the stored mails and the viewport points before the base class
 * clears the tables and the player. WorldMap, BattleMail, Click and Find build the shared objects
 * and drive the UI.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Net;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Network.Socket;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.March;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Model.World;
using Assets.CustomAssets.Scripts.ModelView.World;
using Assets.CustomAssets.Scripts.View.UiManager;
using Com.Albetro.Cod.Protocol;
using CustomAssets.Scripts.Model.Mail;
using Google.Protobuf;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Com.Albetro.Cod.Protocol.CmdWrapper.Types;
using static Game.Tests.Frames;

namespace Game.Tests
{
    public class WorldMailTests : WithTables
    {
        private const string Cell = "UiRoot/Window/MailListView/TableView/Content/MailListCell 0";
        /// <summary>
        /// A new Guid per instance keeps each test's stored preferences apart.
        /// </summary>
        private readonly string _prefs = Path.Combine(Path.GetTempPath(), "world-mail-tests-" + Guid.NewGuid());
        /// <summary>
        /// Port 0 leaves the choice of port to the system; the client connects to _server.Port
        /// below.
        /// </summary>
        private readonly Server _server = new Server(0, Path.Combine(AppContext.BaseDirectory, "player.json"));
        private readonly GameObject _uiRoot = new GameObject("UiRoot");

        public WorldMailTests()
        {
            Session.Begin(_prefs, _uiRoot);
            // The login is not run here, so the player is marked ready by hand.
            PlayerModel.IsPlayerDataReady = true;
            // Time-dependent code gets a current server clock without a login, in UTC
            // milliseconds.
            Utility.SetSeverTime(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
            PlayerModel.PlayerData.RefreshPlayerInfo(JsonParser.Default.Parse<ResPlayerInfo>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "player.json"))));
            _server.Start();
            var connected = false;
            // |= keeps the flag true once Connected has been seen, even if other states follow.
            Action<NetWorkState> onState = state => connected |= state == NetWorkState.Connected;
            PomeloClient.NetWorkStateChangedEvent += onState;
            NoObjSingleton<PomeloClient>.Instance.InitClient(IPAddress.Loopback.ToString(), _server.Port);
            RunUntil(() => connected);
            // The event is static, so the handler is removed once it is no longer needed.
            PomeloClient.NetWorkStateChangedEvent -= onState;
            // A reply shows that the server holds the connection that it pushes to.
            var answered = false;
            // Waiting for the answer means the server holds the connection when the first test
            // pushes to it.
            NoObjSingleton<PomeloClient>.Instance.Request(CmdType.ReqHeartBeat, new ReqHeartBeat(), data => answered = true);
            RunUntil(() => answered);
        }

        public override void Dispose()
        {
            UnityEngine.Object.DestroyImmediate(_uiRoot);
            // The UI is destroyed before the session ends and the server stops.
            Session.End(_server, _prefs);
            MailManager.ClearAllLocalMails();
            // The viewport points live in a shared singleton and would otherwise carry over into
            // the next test.
            NoObjSingleton<ViewportData>.Instance.Points.Clear();
            // Runs last, so the tables and the player are cleared only after everything that uses
            // them is gone.
            base.Dispose();
        }

        [Fact]
        public void PushedMailIsListedOpenedMarkedAndDeleted()
        {
            // The push handler has to be registered before the push, or the mail arrives with
            // nothing to receive it.
            MailManager.RegisterPushMailInfo();
            _server.Push(CmdType.PushMailInfo, new PushMailInfo { MailInfo = { BattleMail(7, true) } });
            Assert.True(RunUntil(() => MailManager.Instance.GetAllMailList().Count == 1));

            CODWindowManager.Instance.Open(UiViewEnum.MailListView);
            PlayerLoop.RunFrames(3);
            // Mail 7 was made with win true and the player as attacker, so its cell reads "Attack
            // Won".
            Assert.Equal("Attack Won", Find(Cell + "/NameText").GetComponent<Text>().text);

            // The first click marks the mail and the second unmarks it, so it is unmarked when it
            // is opened below.
            Click(Cell + "/MarkTog");
            Assert.True(MailManager.Instance.GetAllMailList()[0].IsMark);
            Click(Cell + "/MarkTog");

            Click(Cell + "/TouchButton");
            PlayerLoop.RunFrames(3);
            var mail = MailManager.Instance.GetAllMailList()[0];
            // Opening the mail marks it as read, and the report shows the attacker's name from the
            // mail's content.
            Assert.True(mail.IsRead);
            Assert.False(mail.IsMark);
            Assert.Equal("Me", Find("UiRoot/Window/BattleReportView/PlayerName1").GetComponent<Text>().text);

            Click("UiRoot/Window/BattleReportView/Operatebar/DeleteButton");
            PlayerLoop.RunFrames(3);
            Assert.Empty(MailManager.Instance.GetAllMailList());
            // GameObject.Find returns null for a missing object and also for an inactive one, so a
            // hidden cell passes here too.
            Assert.Null(Find(Cell));
        }

        [Fact]
        public void WorldPointsAroundTheCentreComeFromTheServer()
        {
            var modelView = WorldMap();
            var ready = false;
            // Subscribed before the activation frame so no ready signal is missed.
            modelView.AreaDataReady += () => ready = true;
            // One frame lets the newly active components start before the area is requested.
            PlayerLoop.RunFrame();

            modelView.UpdateAreaDataWithCenter(PlayerModel.PlayerData.Coord);

            Assert.True(RunUntil(() => ready));
            var points = NoObjSingleton<ViewportData>.Instance;
            var home = PlayerModel.PlayerData.Coord;
            // A monster four tiles east and two north of home, and steel four west and two north,
            // both from the server's reply.
            Assert.Equal(WorldPointType.PointtypeMonster, points.GetPoint(new TilePoint(home.X + 4, home.Z + 2)).Type);
            Assert.Equal(WorldPointType.PointtypeResourceSteel, points.GetPoint(new TilePoint(home.X - 4, home.Z + 2)).Type);
            var city = points.GetPoint(home);
            Assert.Equal(WorldPointType.PointtypeUser, city.Type);
            // The city's function points around it are made here, not sent.
            Assert.All(WorldMapHelper.GetNeighbours(home), coord => Assert.Same(city, points.GetPoint(coord).BasePointData));
        }

        [Fact]
        public void ScoutMarchReachesTheServerAndIsRecalled()
        {
            WorldMap();
            // The march events are registered before the scout is sent, so the server's reply
            // reaches MarchManager.
            MarchManager.RegisterEvents();
            var home = PlayerModel.PlayerData.Coord;
            // An invented user point 40 tiles north of home, held by an id other than the
            // player's.
            var target = new TilePointData
            {
                Coord = new TilePoint(home.X, home.Z + 40),
                Type = WorldPointType.PointtypeUser,
                HostUUID = PlayerModel.PlayerData.Id + 1,
                PlayerInfo = new PlayerMsg { NickName = "Neighbour" }
            };
            CODWindowManager.Instance.Open(UiViewEnum.DetectView, target, WindowLayer.Popup);
            PlayerLoop.RunFrames(3);
            Assert.Equal("Neighbour", Find("UiRoot/Popup/DetectView/UserName").GetComponent<Text>().text);

            Click("UiRoot/Popup/DetectView/DetectBtn");

            Assert.True(RunUntil(() => NoObjSingleton<MarchManager>.Instance.GetMarchInfoByPoint(target.Coord) != null));
            // Single also checks that exactly one march is headed for the target.
            var march = PlayerModel.PlayerData.MarchInfoData.Values.Single(m => m.To.Equals(target.Coord.ToProto()));
            Assert.Equal(MarchAction.Scout, march.MarchAction);

            // Item 1001 is the SpeedItem in the shipped tables; the recall is expected to use up
            // one of them.
            var items = PlayerModel.PlayerData.GetProtoItemByCfgId(1001).Count;
            CommonViewUtil.MarchQueueRecall(march);
            PlayerLoop.RunFrames(3);
            Click("UiRoot/Popup/MarchSpeedupView/ScrollContent/MarchSpeedupCell(Clone)/UseBtn");

            // The march object held here already reads GoBack.
            Assert.Equal(MarchState.GoBack, march.MarchState);
            // The server's update then swaps in a new march object under the same id, which also
            // reads GoBack.
            Assert.True(RunUntil(() => PlayerModel.PlayerData.MarchInfoData[march.MarchId] != march));
            Assert.Equal(MarchState.GoBack, PlayerModel.PlayerData.MarchInfoData[march.MarchId].MarchState);
            Assert.Equal(items - 1, PlayerModel.PlayerData.GetProtoItemByCfgId(1001).Count);
        }

        [Fact]
        public void DeletingSelectedMailsKeepsTheMarkedOnes()
        {
            // Mail 1 is a won battle and not marked; mail 2 is a lost battle and marked.
            MailManager.SaveMail(BattleMail(1, true));
            var marked = BattleMail(2, false);
            marked.IsMark = true;
            MailManager.SaveMail(marked);
            CODWindowManager.Instance.Open(UiViewEnum.MailListView);
            PlayerLoop.RunFrames(3);

            Click("UiRoot/Window/MailListView/EditButton");
            Click("UiRoot/Window/MailListView/SelectAllTog");
            // Select all and delete remove the unmarked mail but keep the marked one.
            Click("UiRoot/Window/MailListView/DeleteButton");

            Assert.Equal(new long[] { 2 }, MailManager.Instance.GetAllMailList().Select(mail => mail.Id));
            var content = Find("UiRoot/Window/MailListView/TableView/Content").transform;
            // Only active cells count, since cells that are no longer used stay under Content
            // turned off.
            var shown = Enumerable.Range(0, content.childCount).Select(content.GetChild).Where(cell => cell.gameObject.activeSelf);
            // The one cell left is mail 2, a loss, so it reads "Attack Lost".
            Assert.Equal("Attack Lost", Assert.Single(shown).Find("NameText").GetComponent<Text>().text);
        }

        [Fact]
        public void ViewportKeepsOnlyKnownPointsAndMarksDeletedOnes()
        {
            var area = WorldMap().ViewportArea;
            var changed = 0;
            area.ViewportDataChanged += () => changed++;
            var add = new PushViewportAdd();
            add.Point.Add(new WorldPoint { Coord = new TileCoordinate { X = 1, Z = 1 }, Type = WorldPointType.PointtypeMonster });
            // Adds a point at (1,1), which makes it known to the viewport.
            area.AddData(add);
            var update = new PushViewportUpdate();
            update.Point.Add(new WorldPoint { Coord = new TileCoordinate { X = 2, Z = 2 }, Type = WorldPointType.PointtypeMonster });

            // An update for (2,2), a point that was never added, is expected to change nothing, as
            // the first assert checks.
            area.UpdateData(update);
            var delete = new PushViewportDel();
            delete.Coord.Add(new TileCoordinate { X = 1, Z = 1 });
            // Deleting (1,1) leaves the point in place with MarkDel set rather than removing it.
            area.DeleteData(delete);
            PlayerLoop.RunFrame();

            var points = NoObjSingleton<ViewportData>.Instance;
            Assert.Null(points.GetPoint(new TilePoint(2, 2)));
            Assert.True(points.GetPoint(new TilePoint(1, 1)).MarkDel);
            Assert.True(changed > 0);
        }

        [Fact]
        public void GroundTilesWrapAndAgreeBetweenTheGroundDataAndTheTileMap()
        {
            var ground = new GameObject("Ground");
            // The ground stays inactive while its private text assets are assigned, so the
            // components have their data once it turns active.
            ground.SetActive(false);
            var org = ground.AddComponent<WorldMapOrgData>();
            var tiles = ground.AddComponent<WorldMapTileMapData>();
            typeof(WorldMapOrgData).GetField("OrgData", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(org, Resources.Load<TextAsset>("data/WorldMapOrg"));
            typeof(WorldMapTileMapData).GetField("TiledMapData", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(tiles, Resources.Load<TextAsset>("data/WorldMap"));
            ground.SetActive(true);
            PlayerLoop.RunFrame();

            // At (75,80) the ground data has an obstacle and the tile map a barrier tile.
            Assert.True(org.IsObstacle(75, 80));
            Assert.Equal("Tile_Barrier", tiles.GetPrefabName(75, 80, "BarrierLayer"));
            Assert.True(org.IsPlain(-30, 80));
            Assert.Equal("Tile_Ground", tiles.GetPrefabName(-30, 80, "GroundLayer"));
            // At (-30,80) the ground is plain: a ground tile and an empty name on the barrier
            // layer.
            Assert.Equal(string.Empty, tiles.GetPrefabName(-30, 80, "BarrierLayer"));
            UnityEngine.Object.DestroyImmediate(ground);
        }

        // The world scene's model view, with the ground's origin that it hands to the map helper.
        private static WorldMapModelView WorldMap()
        {
            var map = new GameObject("WorldMap");
            // The map stays inactive until the origin is set, so the model view has it once it
            // turns active.
            map.SetActive(false);
            map.AddComponent<ViewportArea>();
            var modelView = map.AddComponent<WorldMapModelView>();
            modelView.OriginTransform = new GameObject("Origin").transform;
            modelView.OriginTransform.SetParent(map.transform);
            map.SetActive(true);
            return modelView;
        }

        private static ProtoMailInfo BattleMail(long id, bool win)
        {
            // The report is stored serialized in the mail's content, as the mail would carry it.
            var report = new FightReport { TileCoordinate = new TileCoordinate { X = 10, Z = 20 } };
            // The player's own id makes "Me" the attacker, and win sets which side won.
            report.AttPlayer.Add(new FightReport.Types.FightPlayer { Uid = PlayerModel.PlayerData.Id, Name = "Me", IsWin = win });
            report.DefPlayer.Add(new FightReport.Types.FightPlayer { Uid = PlayerModel.PlayerData.Id + 1, Name = "Foe", IsWin = !win });
            // CreateTime grows with the id, so a higher id is a newer mail.
            return new ProtoMailInfo { Id = id, MailType = MailType.BattlePlayer, CreateTime = 1000 * id, Content = report.ToByteString() };
        }

        private static void Click(string path)
        {
            // The path is quoted for the terminal command, and the output goes to the console.
            Terminal.Execute("click \"" + path + "\"", Console.Out);
        }

        private static GameObject Find(string path)
        {
            return GameObject.Find(path);
        }
    }
}
