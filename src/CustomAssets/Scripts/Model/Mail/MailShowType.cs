namespace CustomAssets.Scripts.Model.Mail
{
    /// <summary>
    /// The tabs of the mail list.
    /// </summary>
    public enum MailShowType
    {
        Info,
        System,
        Activity,
        Battle,
        Monster,
        Resource
    }
}
