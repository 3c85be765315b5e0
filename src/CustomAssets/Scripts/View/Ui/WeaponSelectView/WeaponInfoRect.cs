/*
 * Detail panel for one weapon. SetData shows the localized name and forwards the weapon to
 * DetailBox. SetBox takes over the texture of another RawImage and animates it into place, and the
 * back button invokes CloseAction and then hides the panel.
 */
using System;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using CustomAssets.Scripts.View.Components;
using CustomAssets.Scripts.View.Ui.HeroSelect;
using Com.Albetro.Cod.Protocol;
using DG.Tweening;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.WeaponSelectView
{
    /// <summary>
    /// 武器资料界面
    /// </summary>
    public class WeaponInfoRect : MonoBehaviour
    {
        public Action CloseAction;

        [SerializeField]
        protected WeaponDetailBox DetailBox;

        [SerializeField]
        protected StarGroup Stars;

        [SerializeField]
        protected CodTextAgent NameTxt;

        [SerializeField]
        protected RawImage Img;

        [SerializeField]
        protected Button BackBtn;

        private void Start()
        {
            BackBtn.onClick.AddListener(OnBackClick);
        }

        private void OnBackClick()
        {
            // CloseAction is optional; the panel hides itself whether or not it is set.
            if (CloseAction != null)
            {
                CloseAction();
            }
            gameObject.SetActive(false);
        }

        public void SetData(WeaponInfo wi)
        {
            WeaponBasic config = GdsManager.Instance.GetGds<GdsWeaponBasic>().GetItemById(wi.WeaponConfigId);
            NameTxt.Text = LangUtil.GetString(config.Name);
            DetailBox.SetData(wi);
        }

        public void SetBox(RectTransform re, RawImage img)
        {
            RectTransform trans = Img.GetComponent<RectTransform>();
            // Copying the source rect's size and local position makes the image start exactly
            // where the source was before it moves.
            trans.sizeDelta = new Vector2(re.rect.width, re.rect.height);
            trans.localPosition = re.localPosition;
            Img.texture = img.texture;
            // Clearing the source image's texture leaves the rendered texture shown only in this
            // panel.
            img.texture = null;
            // Slides 250 units right and 110 down from the copied position over half a second.
            trans.transform.DOLocalMove(trans.localPosition + new Vector3(250, -110), 0.5f);
        }
    }
}
