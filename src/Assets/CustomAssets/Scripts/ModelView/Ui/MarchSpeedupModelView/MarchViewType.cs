namespace Assets.CustomAssets.Scripts.ModelView.Ui.MarchSpeedupModelView
{
    /// <summary>
    /// What the march items window does with the chosen item: speed the march up or call it back.
    /// </summary>
    public enum MarchViewType
    {
        MarchSpeed,
        MarchRecall
    }
}
