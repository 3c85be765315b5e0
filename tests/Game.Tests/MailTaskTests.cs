/*
 * Drives the home screen end to end against a local game server. The constructor builds a session,
 * logs in and loads the city scene, then waits until the login's mail sync has delivered one mail
 * and the home view exists. Each test then clicks UI paths through the terminal's click command
 * and checks two things: what the views show, and what the server's player record holds afterward.
 * Mail tests cover tab filtering, read, mark, delete and pushed mails; the rest cover commissions,
 * the task list, the activity boxes and the home task count. Dispose takes the shared state back
 * down so the next test starts without this one's mails, tasks or managers.
 */
using System;
using System.IO;
using System.Linq;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync.City;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.NetHelper;
using Assets.CustomAssets.Scripts.Model.NetManager;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.View.UiManager;
using Com.Albetro.Cod.Protocol;
using CustomAssets.Scripts.Model.Mail;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Com.Albetro.Cod.Protocol.CmdWrapper.Types;
using static Game.Tests.Frames;

namespace Game.Tests
{
    /// <summary>
    /// Mail, tasks and commissions from the home screen, after the game's own login against the server stand-in.
    /// </summary>
    public class MailTaskTests : WithTables
    {
        /// <summary>
        /// GameObject.Find paths under the UiRoot object created below; Tasks is built from Window,
        /// so moving the task view means changing only Window.
        /// </summary>
        private const string Home = "UiRoot/GameGui/PveHomeNewView";
        private const string List = "UiRoot/Window/MailListView";
        private const string Report = "UiRoot/Window/BattleReportView";
        /// <summary>
        /// The instantiated commission card. The tests treat it as the only card, so Find(Card)
        /// being null after a claim shows the commission has left the list.
        /// </summary>
        private const string Card = "UiRoot/Window/CommisionTaskView/Scroll/content/CommisionTaskRect(Clone)";
        private const string Select = "UiRoot/Window/CommisionTaskHeroSelectView";
        private const string Window = "UiRoot/Window/TaskView";
        private const string Tasks = Window + "/TaskScroll/content";
        /// <summary>
        /// A fresh temp folder for each test instance, so player prefs written by one test never
        /// reach another.
        /// </summary>
        private readonly string _prefs = Path.Combine(Path.GetTempPath(), "mail-tests-" + Guid.NewGuid());
        /// <summary>
        /// The server loads its player from player.json beside the test binaries. Tests read
        /// _server.Player to see what the client's requests changed there.
        /// </summary>
        private readonly Server _server = new Server(0, Path.Combine(AppContext.BaseDirectory, "player.json"));
        /// <summary>
        /// Named UiRoot so that every path constant beginning with "UiRoot/" resolves against it.
        /// </summary>
        private readonly GameObject _uiRoot = new GameObject("UiRoot");
        private readonly GameObject _managers;

        public MailTaskTests()
        {
            // The session and city map come first, so the managers instantiated next and the login
            // find them.
            Session.Begin(_prefs, _uiRoot);
            Session.LoadCityMap();
            // The first scene's managers: the scene loader, the jump manager, the message box, ...
            _managers = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Ui/Managers"));
            // The server must be listening before Session.Login connects to it.
            _server.Start();
            // As the game's main object joins them.
            MailManager.RegisterPushMailInfo();
            // Mails that another test's login or march left in the manager would change the newest id it sends.
            MailManager.ClearAllLocalMails();
            // Registered before the login, so the responses the login triggers reach their
            // handlers.
            PlayerNetManager.RegisterEvents();
            Session.Login(_server);
            // The scene builder has to be set before LoadScene, or the city scene's roots would
            // not be built.
            SceneManager.SceneBuilder = Start.SceneRoots.Build;
            SceneLoadManager.Instance.LoadScene(SceneStateEnum.CitySceneEnter);
            // The login's mail sync brings the server's battle report.
            Assert.True(RunUntil(() => MailManager.Instance.GetAllMailList().Count == 1 && Find(Home) != null));
            // Two more frames run after the home view appears, before any test clicks on it.
            PlayerLoop.RunFrames(2);
        }

        public override void Dispose()
        {
            // The managers instance is destroyed before the session ends, in the reverse order of
            // the constructor.
            UnityEngine.Object.DestroyImmediate(_managers);
            // The shared player data merges each task push into the tasks it holds.
            typeof(Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas.PlayerData).GetProperty("TaskInfoData").SetValue(PlayerModel.PlayerData, null);
            // EndCity receives the same server, prefs folder and root that the constructor set up.
            Session.EndCity(_server, _prefs, _uiRoot);
            SceneManager.SceneBuilder = null;
            // Mails are cleared again, so a later test's login starts from an empty manager.
            MailManager.ClearAllLocalMails();
            base.Dispose();
        }

        [Fact]
        public void EachTabShowsOnlyItsOwnMails()
        {
            // A local system mail with id 2 sits beside the server's battle report. The battle
            // tab, which is selected at first, shows only the report, titled "Attack Won".
            MailManager.SaveMail(new ProtoMailInfo { Id = 2, MailType = MailType.System, CreateTime = 1 });
            OpenList();
            Assert.Equal("Attack Won", Text(Assert.Single(Cells()), "NameText"));

            // The system tab turns the battle toggle off and shows only the new mail. The monster
            // tab then shows no cells and its empty tip.
            Click(List + "/SystemTog/Toggle");

            Assert.False(Find(List + "/BattleTog/Toggle").GetComponent<Toggle>().isOn);
            Assert.Single(Cells());
            Click(List + "/MonsterTog/Toggle");
            Assert.Empty(Cells());
            Assert.True(Find(List + "/NoMailTip").activeSelf);
        }

        [Fact]
        public void ReadMarkAndDeleteAreKeptByTheServer()
        {
            OpenList();
            // Opening cell 0 opens the report. The server's copy becomes read, and the home unread
            // count falls to 0.
            Click(List + "/TableView/Content/MailListCell 0/TouchButton");
            Assert.True(RunUntil(() => _server.Player.MailInfo[0].IsRead));
            Assert.Equal("0", Text(Find(Home), "MailUnReadNumText"));

            Click(List + "/TableView/Content/MailListCell 0/MarkTog");
            Assert.True(RunUntil(() => _server.Player.MailInfo[0].IsMark));
            // The second click unmarks the mail. A marked mail would be refused by the delete that
            // follows.
            Click(List + "/TableView/Content/MailListCell 0/MarkTog");
            Click(Report + "/Operatebar/DeleteButton");

            Assert.True(RunUntil(() => _server.Player.MailInfo.Count == 0));
            Assert.False(CODWindowManager.Instance.CheckOpenWindow(UiViewEnum.BattleReportView));
            // After the server drops the mail, asking it again for mails above the newest id
            // brings none, and ten frames later the local list is empty.
            MailManager.Instance.SendBigestMailId();
            PlayerLoop.RunFrames(10);
            Assert.Empty(MailManager.Instance.GetAllMailList());
        }

        [Fact]
        public void AFavouriteMailIsNotDeletedFromItsReport()
        {
            OpenList();
            Click(List + "/TableView/Content/MailListCell 0/TouchButton");
            // The mail is marked from the report's own bar, then deleted from that same bar.
            Click(Report + "/Operatebar/MarkButton");

            Click(Report + "/Operatebar/DeleteButton");

            // The message box lives in the managers prefab, so its text is read under _managers.
            // The report stays open, the mail stays local, and the server keeps the mark.
            Assert.Equal("A favourite mail cannot be deleted", Text(_managers, "MessageBox/BoxView/Contents/MessageContentText"));
            Assert.True(CODWindowManager.Instance.CheckOpenWindow(UiViewEnum.BattleReportView));
            Assert.Single(MailManager.Instance.GetAllMailList());
            Assert.True(RunUntil(() => _server.Player.MailInfo[0].IsMark));
        }

        [Fact]
        public void AMailArrivingOnTheHomeScreenRaisesItsTipAndTheUnreadCount()
        {
            // A clone of the server's report with id 2 arrives as a second mail through a push,
            // rather than through a sync.
            var mail = _server.Player.MailInfo[0].Clone();
            mail.Id = 2;

            _server.Push(CmdType.PushMailInfo, new PushMailInfo { MailInfo = { mail } });

            Assert.True(RunUntil(() => Find(Home + "/MailTip") != null));
            Assert.Equal("Attack Won", Text(Find(Home), "MailTip/TitleText"));
            // With the original still unread, the count reads 2. Read-all drops it to 0 at once,
            // and the server marks every mail read later.
            Assert.Equal("2", Text(Find(Home), "MailUnReadNumText"));
            OpenList();
            Click(List + "/ReadAllBtn");
            Assert.Equal("0", Text(Find(Home), "MailUnReadNumText"));
            Assert.True(RunUntil(() => _server.Player.MailInfo.All(m => m.IsRead)));
        }

        [Fact]
        public void ACommissionStartsWithHeroesIsSpedUpAndGivesItsReward()
        {
            Click(Home + "/MissionBtn");
            Assert.True(RunUntil(() => Find(Card + "/UndoObj/UndoUnSelectObj/UnSelectBtn") != null));
            // The unselect button opens the card's selection, whose start button leads to the hero
            // selection view.
            Click(Card + "/UndoObj/UndoUnSelectObj/UnSelectBtn");
            Click(Card + "/UndoObj/UndoSelectObj/StartBtn");
            Assert.True(RunUntil(() => Find(Select + "/AutoBtn") != null));
            Click(Select + "/AutoBtn");
            Click(Select + "/StartBtn");
            Assert.True(RunUntil(() => Find(Card + "/DoingObj/SpeedBox/SpeedBtn") != null));
            // Auto selection put heroes 1 and 2 into the commission, and every hero goes into the
            // Commission state.
            Assert.Equal(new long[] { 1, 2 }, PlayerModel.PlayerData.CommisionInfoData.CommissionInfos[0].HeroEntityId);
            Assert.True(RunUntil(() => PlayerModel.PlayerData.HeroData.All(hero => hero.HeroState == HeroState.Commission)));

            Click(Card + "/DoingObj/SpeedBox/SpeedBtn");
            Assert.True(RunUntil(() => Find("UiRoot/Window/ItemSpeedUpView/GoldSpeedBtn") != null));
            Assert.Equal("Speed up", Find("UiRoot/Window/ItemSpeedUpView/GoldSpeedBtn/BtnText").GetComponent<Text>().text);
            // The gold speed-up finishes the commission, and the card shows its claim button.
            Click("UiRoot/Window/ItemSpeedUpView/GoldSpeedBtn");
            Assert.True(RunUntil(() => Find(Card + "/DoingObj/GetBtn") != null));
            // The count of item config 1001 is taken before the claim, so the check is relative to
            // whatever the player already held.
            var items = PlayerModel.PlayerData.GetProtoItemByCfgId(1001).Count;
            Click(Card + "/DoingObj/GetBtn");

            Assert.True(RunUntil(() => Find("UiRoot/Window/PveSweepRewardView/ItemBox/ItemRect(Clone)") != null));
            // Claiming shows the reward view, adds two of that item, returns every hero to Idle
            // and removes the card.
            Assert.True(RunUntil(() => PlayerModel.PlayerData.GetProtoItemByCfgId(1001).Count == items + 2));
            Assert.True(RunUntil(() => PlayerModel.PlayerData.HeroData.All(hero => hero.HeroState == HeroState.Idle)));
            Assert.Null(Find(Card));
        }

        [Fact]
        public void TheTaskListShowsEachTypeInItsTablesOrderAndGoesWhereItsRowSays()
        {
            // The home screen counts 3 tasks before the task view is opened.
            Assert.Equal("3", Text(Find(Home), "TaskUnreceiveText"));
            Click(Home + "/AllianceBtn");
            Assert.True(RunUntil(() => Find(Tasks + "/Task 1") != null));

            var content = Find(Tasks).transform;
            // Child order in the content is display order. Task 3 stands before Task 2, and Task 5
            // before Task 4, as the tables order them.
            Assert.Equal(new[] { "Task 1", "Task 3", "Task 2", "Task 5", "Task 4" }, Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i).name));
            Assert.Equal("Train 50 soldiers 20/50", Text(content, "Task 4/TaskText"));
            Assert.True(content.Find("Task 5/IsTaskFinishToggle").GetComponent<Toggle>().isOn);
            // Task 2's go button opens the building list with building config 302 selected. Task
            // 1's go button closes the task view.
            Click(Tasks + "/Task 2/GoBtn");
            Assert.True(RunUntil(() => CODWindowManager.Instance.CheckOpenWindow(UiViewEnum.BuildingListView)));
            Assert.Equal(302, Find("UiRoot/Window/BuildingListView").GetComponent<Assets.CustomAssets.Scripts.ModelView.Ui.BuildingListView.BuildingListModelView>().SelectBuildingCfgId);
            Click(Tasks + "/Task 1/GoBtn");
            Assert.False(CODWindowManager.Instance.CheckOpenWindow(UiViewEnum.TaskView));
        }

        [Fact]
        public void TheActivityBoxesShowTheirStateAndDetail()
        {
            Click(Home + "/AllianceBtn");
            Assert.True(RunUntil(() => Find(Window + "/DailyBox/ItemRectForDailyItem(Clone)") != null));
            // Two more frames run after the first daily box appears, before the activity text and
            // boxes are read.
            PlayerLoop.RunFrames(2);
            Assert.Equal("30", Text(Find(Window), "DailyActivityTxt"));
            var weekly = Find(Window + "/WeeklyBox").transform;
            // The first weekly box shows as claimable and the second as not reached.
            Assert.True(weekly.GetChild(0).Find("AbleObj").gameObject.activeSelf);
            Assert.True(weekly.GetChild(1).Find("UnAbleObj").gameObject.activeSelf);

            // Each box's button writes its state into DetailTxt. The weekly box is ready, and the
            // daily box is already claimed.
            Click(Window + "/WeeklyBox/WeeklyActivityItem(Clone)/GetBtn");
            Assert.Equal("Reached 100 activity: ready to claim", Text(Find(Window), "DetailTxt"));
            Click(Window + "/DailyBox/ItemRectForDailyItem(Clone)/DailyItemBtn");
            Assert.Equal("Already claimed", Text(Find(Window), "DetailTxt"));
            // The info button opens a popup naming the box's item.
            Click(Window + "/DailyBox/ItemRectForDailyItem(Clone)/TaskItemInfoBtn");
            Assert.True(RunUntil(() => Find("UiRoot/Popup/TaskItemInfoView/NameTxt") != null));
            Assert.Equal("5-Minute Speed-up", Text(Find("UiRoot/Popup/TaskItemInfoView"), "NameTxt"));
        }

        [Fact]
        public void TheTaskCountTakesOneFinishedMainTaskEachOtherFinishedTaskAndEachReachedBox()
        {
            // Finishing tasks 1 and 6 raises the home count from 3 to 4.
            _server.Push(CmdType.PushTaskInfo, new PushTaskInfo { TaskInfos = { new TaskInfo { TaskConfigId = 1, IsFinished = true }, new TaskInfo { TaskConfigId = 6, IsFinished = true } } });
            Assert.True(RunUntil(() => Text(Find(Home), "TaskUnreceiveText") == "4"));

            // The activity push sets daily 45 and weekly 120, with record 1 of each already
            // received. An empty task push follows it.
            var activity = new PlayerTaskActivityInfo { DailyActivity = 45, WeeklyActivity = 120, ReceivedDailyActivityRecordIds = { 1 }, ReceivedWeeklyActivityRecordIds = { 1 } };
            _server.Push(CmdType.PushPlayerTaskActivityInfo, new PushPlayerTaskActivityInfo { PlayerTaskActivityInfo = activity });
            _server.Push(CmdType.PushTaskInfo, new PushTaskInfo());

            // Waiting on the daily value shows the activity push has landed. The total stays 4, of
            // which the daily part is 2.
            Assert.True(RunUntil(() => PlayerModel.PlayerData.TaskActivityInfo.PlayerTaskActivityInfo.DailyActivity == 45));
            Assert.Equal(4, TaskManager.GetUnreceivedTaskNum(PlayerModel.PlayerData));
            Assert.Equal(2, TaskManager.GetUnreceivedDailyTaskNum(PlayerModel.PlayerData));
        }

        [Fact]
        public void ACommissionStartsOnlyWithEverySlotFilledByIdleHeroesAndLastsItsTime()
        {
            var started = 0;
            // The test counts start-commission requests as the server receives them. No request
            // may go out while a slot is empty.
            _server.Received += request => started += request.CmdType == CmdType.ReqStartCommission ? 1 : 0;
            // Hero 1 is busy, so the selection view offers one hero, and auto selection leaves
            // Slot2 empty.
            PlayerModel.PlayerData.HeroData[1].HeroState = HeroState.Commission;
            Click(Home + "/MissionBtn");
            Assert.True(RunUntil(() => Find(Card + "/UndoObj/UndoUnSelectObj/UnSelectBtn") != null));
            Click(Card + "/UndoObj/UndoUnSelectObj/UnSelectBtn");
            // The card shows a ten-minute duration before anything starts.
            Assert.Equal("00:10:00", Text(Find(Card), "UndoObj/UndoSelectObj/TimeTxt"));
            Click(Card + "/UndoObj/UndoSelectObj/StartBtn");
            Assert.True(RunUntil(() => Find(Select + "/AutoBtn") != null));
            Click(Select + "/StartBtn");

            Assert.Single(Find(Select + "/HeroBox/content").transform.Cast<Transform>());
            Click(Select + "/AutoBtn");
            Click(Select + "/StartBtn");
            Assert.Null(Find(Select + "/Slots/Slot2/Box"));
            // Both start attempts with an empty slot sent nothing.
            Assert.Equal(0, started);

            // With hero 1 idle again, auto selection fills both slots, and start sends exactly one
            // request.
            PlayerModel.PlayerData.HeroData[1].HeroState = HeroState.Idle;
            Click(Select + "/AutoBtn");
            Click(Select + "/StartBtn");
            Assert.True(RunUntil(() => Find(Card + "/DoingObj") != null));
            Assert.Equal(1, started);
            var finish = PlayerModel.PlayerData.CommisionInfoData.CommissionInfos[0].FinishTime;
            // The server's finish time lies 600000 ms (ten minutes) ahead. Up to ten seconds may
            // pass before this check, hence the lower bound of 590000.
            Assert.InRange(finish - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), 590000, 600000);
        }

        private void OpenList()
        {
            Click(Home + "/MailBtn");
            Assert.True(RunUntil(() => Find(List + "/TableView/Content") != null));
            // The list content exists before its cells are filled, so three more frames run before
            // any test reads or clicks a cell.
            PlayerLoop.RunFrames(3);
        }

        /// <summary>
        /// Returns an empty array when the list is not open. Inactive children are left out, so
        /// only the cells on display count.
        /// </summary>
        private static Transform[] Cells()
        {
            var content = Find(List + "/TableView/Content");
            return content == null ? new Transform[0] : Enumerable.Range(0, content.transform.childCount).Select(content.transform.GetChild).Where(cell => cell.gameObject.activeSelf).ToArray();
        }

        /// <summary>
        /// transform.Find returns null for a missing path, so a wrong path fails the test with a
        /// NullReferenceException rather than an assertion.
        /// </summary>
        private static string Text(Component parent, string path)
        {
            return parent.transform.Find(path).GetComponent<Text>().text;
        }

        /// <summary>
        /// Same lookup as the Component overload, for callers that hold a GameObject.
        /// </summary>
        private static string Text(GameObject parent, string path)
        {
            return parent.transform.Find(path).GetComponent<Text>().text;
        }

        /// <summary>
        /// The path is quoted because several paths contain spaces, such as "MailListCell 0" or
        /// "Task 2". The command's output is discarded.
        /// </summary>
        private static void Click(string path)
        {
            Terminal.Execute("click \"" + path + "\"", TextWriter.Null);
        }

        /// <summary>
        /// GameObject.Find only returns active objects, so a null result also covers a view that
        /// exists but is hidden.
        /// </summary>
        private static GameObject Find(string path)
        {
            return GameObject.Find(path);
        }
    }
}
