/*
 * Serializable pairing of an integer id with a sprite, editable in the Unity inspector.
 */
using UnityEngine;

namespace CustomAssets.Scripts.View.Ui.CommisionTaskView
{
    [System.Serializable]
    public class CommisionRareImg
    {
        public int Id;
        public Sprite Spr;
    }
}
