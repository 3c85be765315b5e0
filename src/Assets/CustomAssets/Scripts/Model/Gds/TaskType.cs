namespace Assets.CustomAssets.Scripts.Model.Gds
{
    /// <summary>
    /// The TaskType column of the TaskList table: 1 main-line tasks (shown as recommended),
    /// 2 side tasks, 3 daily tasks.
    /// </summary>
    public enum TaskType
    {
        Recommand = 1,
        Main = 2,
        Daily = 3
    }
}
