using System;

namespace Assets.CustomAssets.Scripts.Foundation.Common
{
    /// <summary>
    /// Collects what must be reset when the game restarts without the process ending.
    /// </summary>
    public class RestartStrategy : NoObjSingleton<RestartStrategy>
    {
        private Action _restartCallbacks;

        public void RegRestartCallback(Action callback)
        {
            _restartCallbacks += callback;
        }
    }
}
