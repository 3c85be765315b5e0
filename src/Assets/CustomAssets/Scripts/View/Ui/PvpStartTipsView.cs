/*
 * Shows a tips window before a PvP battle. Its start handler closes the window with no animation,
 * then posts BattleFieldView.OnTipsReady. Refresh is empty, so model changes do not change what
 * this window shows.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.ModelView.Ui;
using Assets.CustomAssets.Scripts.View.PvpBattle;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.View.Ui
{
    public class PvpStartTipsView : Window<PvpStartTipsModelView>
    {
        private void OnStartClick()
        {
            Close(WindowAni.CloseAniNone);
            Utility.SafePostEvent(BattleFieldView.OnTipsReady);
        }

        protected override void Refresh(object dataChangedInfos)
        {
        }
    }
}
