/*
 * A link between two talents, identified by FromId and ToId, whose animator "IsSelect" flag
 * SetAble switches.
 */
using UnityEngine;

namespace CustomAssets.Scripts.View.Ui.HeroSelect
{
    public class TalentLine : MonoBehaviour {
        public int FromId;
        public int ToId;

        [SerializeField] protected Animator Ani;


        public void SetAble(bool able)
        {
            Ani.SetBool("IsSelect", able);
        }
    }

}
