/*
 * Shows one inventory item as a selectable cell. SetData stores the ProtoItem and fills in its
 * count, rarity frame and icon. It also shows a compact experience value, but only for
 * HeroExpShortCard items whose Param1 is 2. Clicking the button raises the static ItemSelect event
 * with the stored item. ShowTxt spawns a floating "-n" label and lowers the shown count by the
 * amount used. SetData must run before a click or ShowTxt, since both read the stored item.
 */
using System;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Com.Albetro.Cod.Protocol;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.HeroSelect
{
    public class HeroExpRect : MonoBehaviour
    {
        /// <summary>
        /// Static, so every cell raises the same event and one subscription covers all cells.
        /// </summary>
        public static Action<ProtoItem> ItemSelect;
        [SerializeField] protected Image RareImg;
        [SerializeField] protected Image IconImg;
        [SerializeField] protected GameObject SelectObj;
        [SerializeField] protected Button SelectBtn;
        [SerializeField] protected Text CountTxt;
        [SerializeField] protected Text ExpType;
        [SerializeField] protected HeroExpShortText MovTxt;

        private ProtoItem _pi;

        private void Start()
        {
            SelectBtn.onClick.AddListener(OnBtnClick);
        }

        private void OnBtnClick()
        {
            Utility.SafePostEvent(ItemSelect, _pi);
        }

        public void SetData(ProtoItem pi)
        {
            _pi = pi;
            // The "n0" format adds group separators and drops decimals, so 12345 shows as "12,345"
            // in cultures that group with commas.
            CountTxt.text = pi.Count.ToString("n0");
            Item item = GdsManager.Instance.GetGds<GdsItem>().GetItemById(pi.ItemId);
            RareImg.sprite = CODUtil.GetSpriteByRare(item.Rare);
            IconImg.sprite = CODUtil.GetItemSpriteByName(item.Icon);
            if (!string.IsNullOrEmpty(item.Behavior))
            {
                // Enum.Parse throws if Behavior names no ItemBehavior member.
                ItemBehavior itemBehavior =
                    (ItemBehavior) Enum.Parse(typeof(ItemBehavior), item.Behavior);
                // Any other behavior, or a Param1 other than 2, leaves the label empty.
                if (itemBehavior == ItemBehavior.HeroExpShortCard && item.Param1 == 2)
                    ExpType.text = CommonUtils.Num_K(item.Param2);
                else
                    ExpType.text = string.Empty;
            }
            else
                ExpType.text = string.Empty;
        }

        public ProtoItem GetData()
        {
            return _pi;
        }

        public void ResetCount()
        {
        }

        public void SetSelect(bool value)
        {
            SelectObj.SetActive(value);
        }

        public void ShowTxt(int count, int total)
        {
            HeroExpShortText cArrow = Utility.AddChildAsLastSibling(MovTxt, transform);
            cArrow.SetNum(count);
            // Only the text changes; _pi.Count keeps its value. For example, Count 10 with total 3
            // shows "7".
            CountTxt.text = (_pi.Count - total).ToString("n0");
        }
    }
}
