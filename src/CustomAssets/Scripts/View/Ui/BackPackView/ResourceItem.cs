using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Com.Albetro.Cod.Protocol;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.BackPackView
{
    /// <summary>
    /// One thing in a cost or gain list: an outbuilding or an item, with its icon, name and the
    /// number the player holds.
    /// </summary>
    public class ResourceItem : MonoBehaviour
    {
        [SerializeField]
        protected Image Icon;
        [SerializeField]
        protected Text NameTxt;
        [SerializeField]
        protected Text NumTxt;

        public void SetData(Outbuildings outbuildings)
        {
            Icon.sprite = CODUtil.GetItemSpriteByName(outbuildings.Icon);
            NameTxt.text = LangUtil.GetString(outbuildings.Name);
            NumTxt.text = "1";
        }

        public void SetData(ProtoItem protoItem)
        {
            SetData(GdsManager.Instance.GetGds<GdsItem>().GetItemById(protoItem.ItemId));
            NumTxt.text = protoItem.Count.ToString();
        }

        public void SetData(Item item)
        {
            Icon.sprite = CODUtil.GetItemSpriteByName(item.Icon);
            NameTxt.text = LangUtil.GetString(item.Name);
            NumTxt.text = "0";
        }
    }
}
