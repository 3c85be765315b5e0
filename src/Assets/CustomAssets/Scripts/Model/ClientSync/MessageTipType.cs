namespace Assets.CustomAssets.Scripts.Model.ClientSync
{
    /// <summary>
    /// The layout of a message box.
    /// </summary>
    public enum MessageTipType
    {
        CommonTips,
        ItemTips,
        ItemLikeTips
    }
}
