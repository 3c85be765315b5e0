namespace Assets.CustomAssets.Scripts.View.Ui.Components
{
    /// <summary>
    /// Which of a CommonButton's two buttons shows.
    /// </summary>
    public enum CommonButtonState
    {
        Enable,
        Disable
    }
}
