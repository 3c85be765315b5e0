/*
 * Declares a stateless window model view whose only member is an empty constructor.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;

namespace Assets.CustomAssets.Scripts.ModelView.Ui.SettingModelView
{
    /// <summary>
    /// 设置
    /// </summary>
    public class SettingModelView : WindowModelViewBase
    {
        public SettingModelView() { }
    }
}
