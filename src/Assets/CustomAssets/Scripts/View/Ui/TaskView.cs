/*
 * Lists the player's tasks and the daily and weekly activity boxes, and shows a line of text for
 * the box last tapped. FillData does all the building. It destroys every cell from the last fill,
 * then adds a row for each table task the player holds, in recommended, main, daily order. Then it
 * adds the boxes, sorted by the activity they need. It runs on Start and whenever tasks or
 * activity change, while Refresh does nothing. Box taps reach ShowDetail through static events.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.ModelView.Ui;
using Com.Albetro.Cod.Protocol;
using CustomAssets.Scripts.View.Components;
using CustomAssets.Scripts.View.Ui.TaskView;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui
{
    /// <summary>
    /// The player's tasks, main, branch and daily, each type in its table's order, with their
    /// progress and a go button that jumps as the task's row says; under them the daily activity
    /// boxes with their rewards and the weekly ones, and the detail of the box last clicked.
    /// </summary>
    public class TaskView : Window<TaskModelView>
    {
        [SerializeField] protected Button BackBtn;
        [SerializeField] protected ScrollRect TaskScroll;
        [SerializeField] protected TaskItemView Task;
        [SerializeField] protected Text DailyActivityTxt;
        [SerializeField] protected RectTransform DailyBox;
        [SerializeField] protected ItemRectForDailyItem DailyItem;
        [SerializeField] protected Text WeeklyActivityTxt;
        [SerializeField] protected RectTransform WeeklyBox;
        [SerializeField] protected WeeklyActivityItem WeeklyItem;
        [SerializeField] protected Text DetailTxt;

        /// <summary>
        /// Every task row and activity box made by the last FillData, so one loop removes them all.
        /// </summary>
        private readonly List<GameObject> _cells = new List<GameObject>();
        /// <summary>
        /// The daily box rows, sorted by needed activity; each box's tag is its index here, which
        /// OnDailyBoxClick uses to find it.
        /// </summary>
        private List<DailyActivity> _dailyBoxes = new List<DailyActivity>();

        private void OnEnable()
        {
            // These are static events, so removing them on disable stops a hidden window from
            // rebuilding.
            EventHelper.TaskUpdate += FillData;
            EventHelper.TaskActivityUpdate += FillData;
            ItemRectForDailyItem.OnItemClick += OnDailyBoxClick;
            WeeklyActivityItem.OnActivityDetailClick += OnWeeklyBoxClick;
        }

        private void OnDisable()
        {
            EventHelper.TaskUpdate -= FillData;
            EventHelper.TaskActivityUpdate -= FillData;
            ItemRectForDailyItem.OnItemClick -= OnDailyBoxClick;
            WeeklyActivityItem.OnActivityDetailClick -= OnWeeklyBoxClick;
        }

        private void Start()
        {
            BackBtn.onClick.AddListener(() => Close());
            FillData();
        }

        protected override void Refresh(object dataChangedInfos = null)
        {
        }

        private void FillData()
        {
            foreach (var cell in _cells)
            {
                Destroy(cell);
            }
            _cells.Clear();
            var tasks = PlayerModel.PlayerData.TaskInfoData;
            var gds = GdsManager.Instance.GetGds<GdsTaskList>();
            if (tasks != null)
            {
                foreach (var row in gds.GetRecommandList().Concat(gds.GetMainList()).Concat(gds.GetDailyList()))
                {
                    // A table row with no matching player info is skipped, so only the tasks the
                    // player holds are listed.
                    var info = tasks.FirstOrDefault(t => t.TaskConfigId == row.Id);
                    if (info != null)
                    {
                        AddTask(row, info);
                    }
                }
            }
            var activity = PlayerModel.PlayerData.TaskActivityInfo;
            if (activity == null)
            {
                // The old boxes are already destroyed at this point, so without activity info both
                // box areas stay empty until a later update.
                return;
            }
            DailyActivityTxt.text = activity.PlayerTaskActivityInfo.DailyActivity.ToString();
            _dailyBoxes = GdsManager.Instance.GetGds<GdsDailyActivity>().GetAllItem().Values.OrderBy(box => box.ActivityNeed).ToList();
            for (var i = 0; i < _dailyBoxes.Count; i++)
            {
                var drop = GdsManager.Instance.GetGds<GdsDropShow>().GetItemById(_dailyBoxes[i].DropShowId);
                var box = DailyItem.AddChildAsLastSibling(DailyBox);
                // Only the first item and count of the box's drop are shown.
                box.SetDataAsTaskItemInfo(drop.ItemId[0], drop.Count[0]);
                box.SetTag(i);
                _cells.Add(box.gameObject);
            }
            WeeklyActivityTxt.text = activity.PlayerTaskActivityInfo.WeeklyActivity.ToString();
            // The weekly rows are built straight from the table and are not kept. Their click
            // event hands the row and isAble back to OnWeeklyBoxClick.
            foreach (var row in GdsManager.Instance.GetGds<GdsWeeklyActivity>().GetAllItem().Values.OrderBy(box => box.ActivityNeed))
            {
                var box = WeeklyItem.AddChildAsLastSibling(WeeklyBox);
                box.SetData(row, activity.PlayerTaskActivityInfo.WeeklyActivity);
                box.SetGetActivity(activity.PlayerTaskActivityInfo.WeeklyActivity);
                _cells.Add(box.gameObject);
            }
        }

        // A row, named after its task's id, shows the task's name and progress; its go jumps with the row's GoType,
        // GoValue and GoCount.
        private void AddTask(TaskList row, TaskInfo info)
        {
            var cell = Task.AddChildAsLastSibling(TaskScroll.content, "Task " + row.Id);
            // The localized progress line takes the task name, the current progress and the aim
            // count as its arguments.
            cell.ModelView.TaskInfo = LangUtil.GetString("UI_Mission_Text_Progress", LangUtil.GetString(row.Name), info.CurrentProgress, row.AimCount);
            cell.ModelView.IsFinish = info.IsFinished;
            // The fields are set first and the change event is posted after, so the cell redraws
            // with the new values.
            Utility.SafePostEvent(cell.ModelView.DatasChangeEvent);
            // Each lambda captures its own row, so every go button jumps with its own task's
            // settings.
            cell.GetComponentInChildren<Button>().onClick.AddListener(() => JumpManager.Instance.Jump(row.GoType, row.GoValue, row.GoCount));
            _cells.Add(cell.gameObject);
        }

        private void OnDailyBoxClick(int tag)
        {
            var box = _dailyBoxes[tag];
            // A daily box counts as received when its id is among the received record ids; only a
            // box that is not received can count as reached.
            var received = PlayerModel.PlayerData.TaskActivityInfo.PlayerTaskActivityInfo.ReceivedDailyActivityRecordIds.Contains(box.Id);
            ShowDetail(box.ActivityNeed, received, !received && PlayerModel.PlayerData.TaskActivityInfo.PlayerTaskActivityInfo.DailyActivity >= box.ActivityNeed);
        }

        private void OnWeeklyBoxClick(WeeklyActivity box, bool isAble)
        {
            // Weekly boxes always pass false for received, so their text is either the reached
            // text or the need text.
            ShowDetail(box.ActivityNeed, false, isAble);
        }

        private void ShowDetail(int need, bool received, bool isAble)
        {
            // Received comes before reached. Example: with need 50 and a box not yet received,
            // daily activity 60 shows the reached text with 50, and activity 40 shows the need
            // text.
            DetailTxt.text = LangUtil.GetString(received ? "UI_Mission_Text_Received" : isAble ? "UI_Mission_Text_Reached" : "UI_Mission_Text_Need", need);
        }
    }
}
