/*
 * Three members numbered 0 to 2. The default value is NoParam.
 */
namespace CustomAssets.Scripts.View.Ui.BuildingListView
{
    public enum AncillaryLanguageType
    {
        NoParam,
        NeedLanguage,
        NoLanguage
    }
}
