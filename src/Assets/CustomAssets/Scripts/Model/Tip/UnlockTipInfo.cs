/*
 * Plain data holder pairing an unlock tip type with an unlock id and a level.
 */
using Assets.CustomAssets.Scripts.Model.ClientSync;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Model.Tip
{
    public class UnlockTipInfo
    {
        public UnlockTipType UnlockTipType;

        public int UnlockId;

        public int Level;
    }
}
