/*
 * Common base type for the guide animation behaviours in this namespace.
 */
using UnityEngine;

namespace Assets.CustomAssets.Scripts.View.Ui.guide
{
    public class GuideAniBase : MonoBehaviour
    {
    }
}
