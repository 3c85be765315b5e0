/*
 * Shows the name and icon of one hero AI entry, and shows its tips and an arrow while the player
 * presses on it. SetData loads the entry from GdsHeroAI by id and keeps the id, which the
 * pointer-down handler later passes to the tips view. Pointer events come from the assigned
 * PointerResponser, subscribed while the component is enabled.
 */
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.View.Ui.WeaponSelectView;
using Assets.CustomAssets.Scripts.View.World;
using Com.Albetro.Cod.Protocol;
using UFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.HeroSelect
{
    public class HeroAiRect : MonoBehaviour
    {
        [SerializeField]
        protected Image AiImg;
        [SerializeField]
        protected Text AiTxt;
        [SerializeField]
        protected Image Arraw;
        [SerializeField]
        protected TipsView AiTips;

        [SerializeField]
        protected PointerResponser PointerResponser;

        private int _aiId;
        /// <summary>
        /// The tips and arrow start hidden and appear only while the rect is held down.
        /// </summary>
        protected void Start()
        {
            AiTips.gameObject.SetActive(false);
            Arraw.gameObject.SetActive(false);
        }

        /// <summary>
        /// Subscribing here and removing in OnDisable keeps exactly one pair of handlers per
        /// enable, so re-enabling doesn't add duplicates.
        /// </summary>
        protected void OnEnable()
        {
            PointerResponser.PointerDownEvent += OnPointerDown;
            PointerResponser.PointerUpEvent += OnPointerUp;
        }

        protected void OnDisable()
        {
            PointerResponser.PointerDownEvent -= OnPointerDown;
            PointerResponser.PointerUpEvent -= OnPointerUp;
        }

        private void OnPointerUp(PointerResponser arg1, PointerEventData arg2)
        {
            // Reacts only to events from its own responser.
            if (arg1 == PointerResponser)
            {
                AiTips.gameObject.SetActive(false);
                Arraw.gameObject.SetActive(false);
            }
        }

        private void OnPointerDown(PointerResponser arg1, PointerEventData arg2)
        {
            if (arg1 == PointerResponser)
            {
                // Uses the id from the last SetData call, or 0 if SetData has not run yet.
                AiTips.SetData(_aiId, 0, TipsType.Ai);
                AiTips.gameObject.SetActive(true);
                Arraw.gameObject.SetActive(true);
            }
        }

        public void SetData(int id)
        {
            _aiId = id;
            HeroAI heroAi = GdsManager.Instance.GetGds<GdsHeroAI>().GetItemById(id);
            AiTxt.text = LangUtil.GetString(heroAi.AIName);
            AiImg.sprite = CODUtil.GetSkillSpriteByName(heroAi.AIIcon);
            // Resizes the image to the new sprite's own pixel size.
            AiImg.SetNativeSize();
        }
    }
}
