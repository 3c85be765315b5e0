/*
 * Shows a short-lived unlock notice for a building or an army type. SetData records the server
 * time and fills the title, description and icon from localized strings and config rows. Update
 * destroys the object once more than 3000 has elapsed on the server clock since that time. Other
 * tip types leave the fields untouched but still start the timer.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Tip;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.PveHomeNewView
{
    public class UnlockTipView : MonoBehaviour
    {
        [SerializeField] protected Image IconType;
        [SerializeField] protected Text TitleText;
        [SerializeField] protected Text DescText;
        private long _openTime;
        public void SetData(UnlockTipInfo unlockTipInfo)
        {
            // A null info returns before the timestamp is set, so _openTime keeps its previous
            // value.
            if (unlockTipInfo == null)
                return;
            _openTime = Utility.GetServerTime();
            switch (unlockTipInfo.UnlockTipType)
            {
                case UnlockTipType.Building:
                    DescText.text = LangUtil.GetString("UI_Unlock_Text_Building");
                    BuildingBasic buildingBasic =
                        GdsManager.Instance.GetGds<GdsBuildingBasic>().GetItemById(unlockTipInfo.UnlockId);
                    BuildingLevel buildingLevel =
                        GdsManager.Instance.GetGds<GdsBuildingLevel>().GetItemById(unlockTipInfo.UnlockId,unlockTipInfo.Level);
                    TitleText.text = LangUtil.GetString(buildingBasic.Name);
                    IconType.sprite = CODUtil.GetSpriteByName(buildingLevel.Icon);
                    break;
                case UnlockTipType.Army:
                    DescText.text = LangUtil.GetString("UI_Unlock_Text_Army");
                    ArmsData armsData = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(unlockTipInfo.UnlockId);
                    TitleText.text = LangUtil.GetString(armsData.Name);
                    // Armies use the config's IconS sprite name and have no level lookup.
                    IconType.sprite = CODUtil.GetSpriteByName(armsData.IconS);
                    break;
            }
        }

        public void Update()
        {
            // The check runs every frame, comparing current server time with the time stored by
            // SetData.
            if (Utility.GetServerTime() - _openTime > 3000)
            {
                Destroy(gameObject);
            }
        }
    }
}
