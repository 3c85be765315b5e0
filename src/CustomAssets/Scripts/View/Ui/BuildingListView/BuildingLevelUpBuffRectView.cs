/*
 * Fills one row of the building level list as either an unlock entry or a buff entry, chosen by
 * the model view's BuildingLevelUpBuffType. Refresh switches on the matching root and then runs
 * both fill methods, each of which returns early unless the row is its type. Buff rows compare the
 * current and next values and show the difference with an up or down marker. Unlock rows look up
 * an arms or building record for the name and icon.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.BuildingListView
{
    public class BuildingLevelUpBuffRectView : ViewBase<BuildingLevelUpBuffRectModelView>
    {
        [SerializeField]
        protected GameObject UnlockRoot;
        [SerializeField]
        protected GameObject BuffRoot;



        [SerializeField]
        protected Image UnlockIcon;
        [SerializeField]
        protected Text UnlockLangText;
        [SerializeField]
        protected Text UnlockLevelText;
        [SerializeField]
        protected Text UnlockNameText;


        [SerializeField]
        protected Image BuffIcon;
        [SerializeField]
        protected Text BuffInfoText;
        [SerializeField]
        protected Text BuffNumText;
        [SerializeField]
        protected Text BuffAdditionalText;
        [SerializeField]
        protected GameObject BuffUpImage;
        [SerializeField]
        protected GameObject BuffDownImage;

        [SerializeField]
        protected GameObject ImgBg;

        // Text x position before any icon shift, captured on the first shift.
        private float? _buffInfoBaseX;

        public void Start()
        {
            // Backgrounds alternate: an odd Index shows ImgBg, so index 3 is on and index 4 is
            // off; this is skipped if no model view is bound yet.
            if (ModelView != null && ImgBg != null)
            {
                ImgBg.gameObject.SetActive(ModelView.Index %2==1);
            }
        }
        protected override void Refresh(object dataChangedInfos = null)
        {
            RefreshRectType();
            RefreshUnlockInfo();
            RefreshBuffInfo();
        }
        private void RefreshRectType()
        {
            // Any other type value leaves both roots as they were.
            if (ModelView.BuildingLevelUpBuffType == BuildingLevelUpBuffType.BuffType)
            {
                UnlockRoot.SetActive(false);
                BuffRoot.SetActive(true);
            }

            if (ModelView.BuildingLevelUpBuffType == BuildingLevelUpBuffType.UnlockType)
            {
                UnlockRoot.SetActive(true);
                BuffRoot.SetActive(false);
            }

        }



        private void RefreshUnlockInfo()
        {
            if (ModelView.BuildingLevelUpBuffType != BuildingLevelUpBuffType.UnlockType)
                return;


            UnlockLangText.text = LangUtil.GetString("UI_City_Text_Unlock_Desc", string.Empty);
            // Param3 is the unlock level, and Param2 is the id looked up in the table chosen by
            // Param1.
            UnlockLevelText.text = LangUtil.GetString("UI_City_Text_Lv_Building", ModelView.Param3.ToString());

            // Param1 1 reads the arms table, and 2 reads the building table, taking the icon from
            // that building's level row at Param3; any other value leaves the name and icon
            // unchanged.
            if (ModelView.Param1 == 1)
            {
                var gds = GdsManager.Instance.GetGds<GdsArmsData>();
                var data = gds.GetItemById(ModelView.Param2);
                UnlockNameText.text = LangUtil.GetString(data.Name);
                UnlockIcon.sprite = CODUtil.GetSpriteByName(data.Icon);
            }
            else if (ModelView.Param1 == 2)
            {
                var gds = GdsManager.Instance.GetGds<GdsBuildingBasic>();
                var data = gds.GetItemById(ModelView.Param2);
                UnlockNameText.text = LangUtil.GetString(data.Name);


                BuildingLevel build = GdsManager.Instance.GetGds<GdsBuildingLevel>().GetItemById(ModelView.Param2, ModelView.Param3);
                UnlockIcon.sprite = CODUtil.GetSpriteByName(build.Icon);
            }
        }
        private void RefreshBuffInfo()
        {
            if (ModelView.BuildingLevelUpBuffType != BuildingLevelUpBuffType.BuffType)
                return;

            var gds = GdsManager.Instance.GetGds<GdsBuildingEffect>();
            var data = gds.GetItemById(ModelView.BuffId);

            // The icon is hidden first, so a row whose sprite is not found shows no stale icon.
            BuffIcon.gameObject.SetActive(false);
            Sprite icon = CODUtil.GetSpriteByName(data.Icon);
            if (icon != null)
            {
                BuffIcon.sprite = icon;
                BuffIcon.gameObject.SetActive(true);
                // Moves the text right by the icon width. The shift is taken from the original
                // position, so refreshing one row twice moves the text once.
                if (!_buffInfoBaseX.HasValue)
                {
                    _buffInfoBaseX = BuffInfoText.transform.localPosition.x;
                }
                BuffInfoText.transform.localPosition = new Vector3(_buffInfoBaseX.Value + BuffIcon.GetComponent<RectTransform>().sizeDelta.x,
                    BuffInfoText.transform.localPosition.y, BuffInfoText.transform.localPosition.z);
            }

            BuffInfoText.text = LangUtil.GetString(data.Description);


            BuffNumText.text = ModelView.CurBuffValue.ToString();
            // Equal values hide both markers and the extra text; otherwise the absolute difference
            // is shown, red with the down marker when the value drops and green with the up marker
            // when it rises, so 10 to 15 shows a green 5.
            if (ModelView.CurBuffValue == ModelView.NextBuffValue)
            {
                BuffAdditionalText.gameObject.SetActive(false);
                BuffUpImage.SetActive(false);
                BuffDownImage.SetActive(false);
            }
            else if (ModelView.CurBuffValue > ModelView.NextBuffValue)
            {
                BuffDownImage.SetActive(true);
                BuffUpImage.SetActive(false);
                BuffAdditionalText.gameObject.SetActive(true);
                BuffAdditionalText.text = "<color=#ff0000>" + (ModelView.CurBuffValue - ModelView.NextBuffValue) + "</color>";
            }
            else if (ModelView.CurBuffValue < ModelView.NextBuffValue)
            {
                BuffUpImage.SetActive(true);
                BuffDownImage.SetActive(false);
                BuffAdditionalText.gameObject.SetActive(true);
                BuffAdditionalText.text = "<color=#00ff00>" + (ModelView.NextBuffValue - ModelView.CurBuffValue) + "</color>";
            }
        }

    }
}
