/*
 * Three members numbered 0 to 2. The default value is NoParam.
 */
namespace CustomAssets.Scripts.ModelView.Ui.Task
{
    public enum TaskLanguageType
    {
        NoParam,
        NeedLanguage,
        NoLanguage
    }
}
