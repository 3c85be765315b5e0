namespace Assets.CustomAssets.Scripts.Foundation.UI
{
    /// <summary>
    /// The layers that windows open in, from the bottom one up.
    /// </summary>
    public enum WindowLayer
    {
        GameGui,
        SinglePVEUI,
        Window,
        Popup,
        Guide
    }
}
