/*
 * Passes calls of the protected UpSure method on to the public AniEvent callback, and does nothing
 * when none is assigned.
 */
using System;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.HeroSelect
{
    public class HeroRisingRankRect : MonoBehaviour
    {
        public Action AniEvent;
        

        protected void UpSure()
        {
            if (AniEvent != null)
                AniEvent();
        }
    }
}
