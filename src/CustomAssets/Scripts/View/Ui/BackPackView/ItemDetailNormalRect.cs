/*
 * A plain detail panel that only sets a name line and a description line, with no controls.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.BackPackView {
    public class ItemDetailNormalRect : MonoBehaviour {
        [SerializeField]
        protected Text NameTxt;
        [SerializeField]
        protected Text DetailTxt;

        public void SetText(string nametxt,string detailtxt) {
            NameTxt.text = nametxt;
            DetailTxt.text = detailtxt;
        }
    } 
}
