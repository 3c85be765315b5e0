namespace Assets.CustomAssets.Scripts.ModelView.Ui.SettingModelView
{
    /// <summary>
    /// What the account window is opened for.
    /// </summary>
    public enum AccountOperateType
    {
        BindAccount,
        SwitchAccount
    }
}
