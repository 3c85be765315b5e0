/*
 * Computes the size and direction of a resource change for a floating text.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Model.Player;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.ModelView.Ui.InnerCity
{
    public class InnerCityResourceTextModelView : ModelViewBase
    {
        public int ResourceNum { get; private set; }
        public bool IsAdd { get; private set; }

        public bool IsUpAnim { get; private set; }
        public void SetData(long lastNum, long currentNum, bool isUpAnim)
        {
            // Example: last 1500 and current 1200 give IsAdd false and ResourceNum 300; equal
            // values give false and 0.
            IsAdd = lastNum < currentNum;
            IsUpAnim = isUpAnim;
            ResourceNum = (int) Mathf.Abs(lastNum - currentNum);
            SafePostDataChangeEvent();
        }
    }
}
