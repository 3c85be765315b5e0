using System;
using Assets.CustomAssets.Scripts.Foundation.UI;

namespace Assets.CustomAssets.Scripts.Foundation.ModelView
{
    /// <summary>
    /// The view of a window that the window manager opens.
    /// </summary>
    public abstract class Window<T> : ViewBase<T> where T : WindowModelViewBase
    {
        public void Close(WindowAni ani = WindowAni.CloseAniNone, Action onClosed = null)
        {
            WinManager.InstanceWin.Close(gameObject, ani);
            if (onClosed != null)
            {
                onClosed();
            }
        }
    }
}
