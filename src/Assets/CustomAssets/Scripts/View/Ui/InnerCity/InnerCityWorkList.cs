/*
 * Fills a bar and a countdown from a start time and an end time, taken from a building or from a
 * locked area. SetTime stores the times and draws at once. Unity then calls Update every frame,
 * which redraws as server time moves on.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.ModelView.Building;
using Assets.CustomAssets.Scripts.ModelView.Ui.InnerCity;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.InnerCity
{
    /// <summary>
    /// Progress bar over a building that is upgrading or working, or over an area being unlocked,
    /// with the time left.
    /// </summary>
    public class InnerCityWorkList : MonoBehaviour
    {
        [SerializeField]
        protected Image BarImage;
        [SerializeField]
        protected Text TimeTxt;

        private long _startTime;
        private long _endTime;

        public void SetData(BuildingBaseModelView buildingBaseModelView)
        {
            SetTime(buildingBaseModelView.StartTime, buildingBaseModelView.EndTime);
        }

        public void SetData(LockAreaModelView lockAreaModelView)
        {
            SetTime(lockAreaModelView.StartTime, lockAreaModelView.EndTime);
        }

        private void SetTime(long startTime, long endTime)
        {
            _startTime = startTime;
            _endTime = endTime;
            // Drawing here shows the right state on the frame SetData is called, not one frame
            // later.
            Update();
        }

        // Times are server milliseconds.
        private void Update()
        {
            long left = System.Math.Max(0, _endTime - Utility.GetServerTime());
            // Example: start 0, end 60000 and server time 15000 give left 45000 and total 60000,
            // so the bar is 0.25 full and the text shows 45 seconds. The clamps keep left at 0
            // after the end, and total at least 1 when start equals end.
            long total = System.Math.Max(1, _endTime - _startTime);
            BarImage.fillAmount = 1f - (float)left / total;
            TimeTxt.text = Utility.FormatTimeFromSeconds(left / 1000);
        }
    }
}
