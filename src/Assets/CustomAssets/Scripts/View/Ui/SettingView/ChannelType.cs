namespace Assets.CustomAssets.Scripts.View.Ui.SettingView
{
    /// <summary>
    /// The sign-in channels an account binds to; the values are the keys of the player's bind
    /// infos, as the login protocol numbers them.
    /// </summary>
    public enum ChannelType
    {
        Facebook = 1,
        GameCenter = 2,
        Google = 3
    }
}
