/*
 * Shows one skill icon with its level and, while that icon is held down, a tooltip with an arrow.
 * SetData stores the skill id and level that the press handler later passes to the tooltip, so it
 * must be called before the first press. Pointer events come from a separate responder component:
 * they are subscribed while enabled and unsubscribed when disabled.
 */
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.View.Ui.WeaponSelectView;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Assets.CustomAssets.Scripts.View.Ui.HeroSelect
{
    public class HeroSkillRect : MonoBehaviour
    {
        [SerializeField] protected Image SkillImg;
        [SerializeField] protected Text SkillTxt;
        [SerializeField] protected Image Arraw;
        [SerializeField] protected TipsView Tips;
        [SerializeField] protected PointerResponser PointerResponser;
        private int _skillId;
        private int _skillLevel;

        protected void Start()
        {
            // The tooltip and the arrow start hidden and appear only for the length of a press.
            Tips.gameObject.SetActive(false);
            Arraw.gameObject.SetActive(false);
        }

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
            // Reacts only when this rect's own responder raised the event.
            if (arg1 == PointerResponser)
            {
                Tips.gameObject.SetActive(false);
                Arraw.gameObject.SetActive(false);
            }
        }

        private void OnPointerDown(PointerResponser arg1, PointerEventData arg2)
        {
            if (arg1 == PointerResponser)
            {
                Tips.SetData(_skillId, _skillLevel, TipsType.Skill);
                Tips.gameObject.SetActive(true);
                Arraw.gameObject.SetActive(true);
            }
        }

        public void SetData(int ids, int level)
        {
            _skillId = ids;
            _skillLevel = level;
            // "n0" formats with group separators and no decimals, so 1200 shows as 1,200 under an
            // English culture.
            SkillTxt.text = level.ToString("n0");

            var skillrect = GdsManager.Instance.GetGds<GdsPVPSkillList>().GetItemById(ids);

            SkillImg.sprite = CODUtil.GetSkillSpriteByName(skillrect.Icon);
            // Resizes the image to the sprite's pixel size, so icons of different sizes are not
            // stretched to one fixed rect.
            SkillImg.SetNativeSize();
        }
    }
}
