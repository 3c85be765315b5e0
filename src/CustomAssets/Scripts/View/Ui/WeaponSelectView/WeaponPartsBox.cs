/*
 * Popup for one part slot of a weapon. SetParts fills the icon, name and description and decides
 * which of the action button and the "get" object to show. The slot is either equipped, empty with
 * an item available, or empty with nothing to fit. Equipped and needed ids are matched against
 * item configs whose Behavior is PartsItem and whose Param1 equals the id. The close button runs
 * OnClose and hides the popup.
 */
using System;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.View.Components;
using Com.Albetro.Cod.Protocol;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.WeaponSelectView
{
    /// <summary>
    /// 点击武器模型标记弹出的显示
    /// </summary>
    public class WeaponPartsBox : MonoBehaviour
    {
        public Action OnClose;

        [SerializeField]
        protected Button CloseBtn;

        [SerializeField]
        protected Image Img;

        [SerializeField]
        protected Text ItemNameTxt;

        [SerializeField]
        protected Text ItemDesTxt;

        [SerializeField]
        protected Text Param1Txt;

        [SerializeField]
        protected Text Param2Txt;

        [SerializeField]
        protected Button Btn;

        [SerializeField]
        protected GameObject GetObj;

        

        private WeaponInfo _wi;
        private int _index;
        private ProtoItem _pi;

        private void Start()
        {
            CloseBtn.onClick.AddListener(OnCloseClick);
        }

        private void OnCloseClick()
        {
            if (OnClose != null)
            {
                OnClose();
            }
            gameObject.SetActive(false);
        }

        public void SetData(WeaponInfo wi)
        {
            _wi = wi;
        }

        /// <summary>
        /// An equipid of 0 or below means nothing is equipped; in that case pi, when present,
        /// supplies the shown item, and otherwise needid selects it.
        /// </summary>
        public void SetParts(int index,int equipid,int needid,ProtoItem pi)
        {
            _index = index;
            _pi = pi;
            
            //未装备
            if (equipid<=0)
            {
                // With no item to fit, the "get" object shows instead of the button, and the
                // needed part's item is displayed.
                if (pi == null)
                {
                    GetObj.SetActive(true);
                    Btn.gameObject.SetActive(false);

                    var allitems = GdsManager.Instance.GetGds<GdsItem>().GetAllItem();
                    // This is a linear scan of every item config; the first match wins, and if
                    // nothing matches, the previous icon and texts stay in place.
                    foreach (var ait in allitems)
                    {
                        if (ait.Value.Behavior==ItemBehavior.PartsItem.ToString()&&ait.Value.Param1==needid)
                        {
                            SetIcon(ait.Value);
                            break;
                        }
                    }
                }
                else
                {
                    GetObj.SetActive(false);
                    Btn.gameObject.SetActive(true);
                    // The given item's config is found by its ItemId; SetIcon reads its Icon, Name
                    // and Descript.
                    var serverItem = GdsManager.Instance.GetGds<GdsItem>().GetItemById(pi.ItemId);
                    SetIcon(serverItem);
                }
                
            }
            else
            {
                // An equipped slot shows neither control, only the equipped part's item.
                Btn.gameObject.SetActive(false);
                GetObj.SetActive(false);
                var allitems = GdsManager.Instance.GetGds<GdsItem>().GetAllItem();
                foreach (var ait in allitems)
                {
                    if (ait.Value.Behavior == ItemBehavior.PartsItem.ToString() && ait.Value.Param1 == equipid)
                    {
                        SetIcon(ait.Value);
                        break;
                    }
                }
            }
        }

        private void SetIcon(UFramework.Item it)
        {
            Img.sprite = CODUtil.GetItemSpriteByName(it.Icon);
            ItemNameTxt.text = LangUtil.GetString(it.Name);
            ItemDesTxt.text = LangUtil.GetString(it.Descript);
        }
    }
}
