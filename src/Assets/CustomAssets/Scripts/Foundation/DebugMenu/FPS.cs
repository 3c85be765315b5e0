using Assets.CustomAssets.Scripts.Foundation.Common;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.DebugMenu
{
    /// <summary>
    /// The frame rate counter of the debug menu: while shown, it logs the frames of each second.
    /// </summary>
    public class FPS : Singleton<FPS>
    {
        private bool _show;
        private int _frames;
        private float _secondStart;

        public void ToggleFps()
        {
            _show = !_show;
            _frames = 0;
            _secondStart = Time.realtimeSinceStartup;
        }

        protected void Update()
        {
            if (!_show)
            {
                return;
            }
            _frames++;
            if (Time.realtimeSinceStartup - _secondStart >= 1f)
            {
                Debug.Log("FPS: " + _frames);
                _frames = 0;
                _secondStart = Time.realtimeSinceStartup;
            }
        }
    }
}
