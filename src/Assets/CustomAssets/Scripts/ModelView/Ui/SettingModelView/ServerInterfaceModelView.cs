/*
 * Declares a window model view with no state and only an explicit empty constructor.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;

namespace Assets.CustomAssets.Scripts.ModelView.Ui.SettingModelView
{
    /// <summary>
    /// 切换服务器接口
    /// </summary>
    public class ServerInterfaceModelView : WindowModelViewBase
    {
        public ServerInterfaceModelView() { }
    }
}
