/*
 * Singleton that holds the desired time scale. When a different value is assigned, it passes that
 * value to Utility.ChangeTimeScaleLerp with a fixed factor of 0.06. A context-menu action applies
 * the inspector's TimeScale field for testing.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using UnityEngine;
using Assets.CustomAssets.Scripts.Model;

namespace Assets.CustomAssets.Scripts.View.TimeController
{
    public class TimeController : Singleton<TimeController>
    {
        private float _currentTimeScale = 1f;
        private bool _isScaleing;
        public float TimeScale;

        private const float _scaleFactor = 0.06f;

        public float CurrentTimeScale {
            get {
                return _currentTimeScale;
            }

            set {
                // Assigning the current value returns early, so repeating a value starts no new
                // lerp.
                if (_currentTimeScale == value)
                {
                    return;
                }
                _currentTimeScale = value;

                Utility.ChangeTimeScaleLerp(_currentTimeScale, _scaleFactor);
            }
        }

        public bool IsScaleing {
            get {
                return _isScaleing;
            }
        }
        [ContextMenu("TestTimeController")]
        public void TestTimeController()
        {
            CurrentTimeScale = TimeScale;
        }
    }

}
