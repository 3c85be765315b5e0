/*
 * A single level-up tip row: SetData fills the stat name with its old and new values, Show starts
 * the animation through the IsShow bool, and AniCom removes the row and raises TipsEndAct.
 */
using System;
using Assets.CustomAssets.Scripts.Foundation.Common;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.HeroSelect
{
    public class HeroExpLevelUpText : MonoBehaviour
    {
        public static Action TipsEndAct;

        [SerializeField] protected Animator Ani;
        [SerializeField] protected Text NameTxt;
        [SerializeField] protected Text ValueOld;
        [SerializeField] protected Text ValueNew;

        public void SetData(LevelUpTipsData data)
        {
            NameTxt.text = data.TypeName;
            ValueOld.text = data.OldNum;
            ValueNew.text = data.NewNum;
        }

        public void Show()
        {
            Ani.SetBool("IsShow",true);
        }

        protected void AniCom()
        {
            // Destroy takes effect at the end of the frame, so the event below still runs.
            Destroy(gameObject);
            Utility.SafePostEvent(TipsEndAct);
        }
    }
}
