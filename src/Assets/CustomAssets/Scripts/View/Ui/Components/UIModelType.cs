namespace Assets.CustomAssets.Scripts.View.Ui.Components
{
    /// <summary>
    /// The kinds of 3D model that are shown in the UI.
    /// </summary>
    public enum UIModelType
    {
        Hero,
        Monster,
        Building,
        Weapon,
        Army
    }
}
