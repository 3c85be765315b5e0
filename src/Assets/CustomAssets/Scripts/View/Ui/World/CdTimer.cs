/*
 * Drives a progress slider and an elapsed-time label from the GlobalTimer entry named by
 * GlobalTimerGuid, which must be set before the component is enabled. OnSecond runs once on
 * enable, then on each timer callback until disabled.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.World
{
    public class CdTimer : MonoBehaviour
    {
        [HideInInspector]
        public string GlobalTimerGuid;
        public Slider Progress;
        public Text TextTime;
        
        private int _counter;
        private Timer _t;

        private void OnEnable()
        {
            _t = Singleton<GlobalTimer>.Instance.GetTimer(GlobalTimerGuid);
            OnSecond();
            Singleton<GlobalTimer>.Instance.BindCallback(GlobalTimerGuid, OnSecond);
        }

        private void OnDisable()
        {
            Singleton<GlobalTimer>.Instance.UnbindCallback(GlobalTimerGuid, OnSecond);
        }

        private void OnSecond()
        {
            // Server milliseconds are divided by 1000 to compare with StartTs in seconds. For
            // example, StartTs 100 and 130000 ms give 30 s elapsed, so a 60 s Duration yields 0.5.
            var passTime = Utility.GetServerTime() / 1000.0 - _t.StartTs;
            Progress.value = (float)passTime / _t.Duration;

            TextTime.text = CommonUtils.SecondToString((int)passTime);
        }
    }
}
