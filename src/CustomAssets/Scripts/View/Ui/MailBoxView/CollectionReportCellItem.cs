/*
 * Shows one reward inside a collection report: the amount always, plus an icon and name looked up
 * by reward type. Item rewards read the item config by id and color the amount by rarity, while
 * resource rewards treat the id as a ResourceType. Any other reward type leaves the icon and name
 * as they were.
 */
using Assets.CustomAssets.Scripts.Foundation.Res;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Com.Albetro.Cod.Protocol;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.MailBoxView
{
    public class CollectionReportCellItem : MonoBehaviour
    {
        [SerializeField] protected Image ImagePic;
        [SerializeField] protected Text  NameText;
        [SerializeField] protected Text  ValueText;

        public void setData(RewardInfo rewardInfo)
        {
            ValueText.text = rewardInfo.Value.ToString();
            if (rewardInfo.RewardType == RewardType.Item)
            {
                var item = GdsManager.Instance.GetGds <GdsItem> ().GetItemById(rewardInfo.Id);
                ImagePic.sprite = CODUtil.GetItemSpriteByName(item.Icon);
                // The item name is shown as stored in the config, while the resource branch passes
                // its name through LangUtil.
                NameText.text   = item.Name;
                ValueText.color = CODUtil.GetColorByRare(item.Rare);
            }else if (rewardInfo.RewardType == RewardType.Resource)
            {
                var type = (ResourceType)rewardInfo.Id;
                ImagePic.sprite = CODUtil.GetResIconSpriteByType(type);
                NameText.text   = LangUtil.GetString(CODUtil.GetNameByType(type));
            }
        }
    }
}
