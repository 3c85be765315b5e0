/*
 * A floating label that shows an amount as a negative number, such as "-5", and destroys its own
 * GameObject when AniCom is invoked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.HeroSelect
{
    public class HeroExpShortText : MonoBehaviour
    {
        [SerializeField] protected Text NumTxt;

        public void SetNum(int value)
        {
            NumTxt.text = "-" + value;
        }

        protected void AniCom()
        {
            Destroy(gameObject);
        }
    }
}
