/*
 * A team task slot that holds one hero for a required arms type. SetType sets the required type
 * and its icon. SetHero fills the slot and shows a red marker when the hero lacks that type. The
 * cancel button empties the slot and broadcasts the removed hero's KeyId through the static
 * HeroCancle. Because SetHero evaluates the marker and SetType does not, SetType must be called
 * first for the marker to reflect the type.
 */
using System;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using CustomAssets.Scripts.View.Ui.HeroSelect;
using Com.Albetro.Cod.Protocol;
using UFramework;
using UnityEngine;
using UnityEngine.UI;
using Assets.CustomAssets.Scripts.Foundation.UI;

namespace CustomAssets.Scripts.View.Ui.CommisionTaskView
{
    /// <summary>
    /// 团队任务的使用英雄的显示类
    /// </summary>
    public class CommisionHeroRect : MonoBehaviour
    {
        public static Action<long> HeroCancle;
        [SerializeField]
        protected GameObject Box;
        [SerializeField]
        protected Image TypeImg;
        [SerializeField]
        protected HeroCard HeroCa;
        [SerializeField]
        protected GameObject RedObj;
        [SerializeField]
        protected Button CancleBtn;

        /// <summary>
        /// Null until SetHero is called and again after cancel; GetHero returns it as is.
        /// </summary>
        private ProtoHero _ph;
        /// <summary>
        /// Zero means the slot has no type requirement.
        /// </summary>
        private int _currenttype;

        private void Start()
        {
            CancleBtn.onClick.AddListener(OnCancleClick);
        }

        private void OnCancleClick()
        {
            // KeyId is read before _ph is cleared, so this needs a hero to be set when the button
            // is pressed.
            long herokeyid = _ph.KeyId;
            _ph = null;
            Box.SetActive(false);
            Utility.SafePostEvent<long>(HeroCancle, herokeyid);
        }

        public void SetHero(ProtoHero ph)
        {
            _ph = ph;
            Box.SetActive(true);
            HeroCa.SetData(_ph);
            // With no required type, the marker is always hidden and the hero table is not read.
            if(_currenttype == 0)
            {
                RedObj.SetActive(false);
                return;
            }
            var hl = GdsManager.Instance.GetGds<GdsHeroList>().GetItemById(_ph.TypeId);
            // Example: a required type 2 with hero ArmsType [1, 3] shows the marker, while [2]
            // hides it.
            RedObj.SetActive(!hl.ArmsType.Contains(_currenttype));
        }

        public ProtoHero GetHero()
        {
            return _ph;
        }

        public void SetType(int ty)
        {
            _currenttype = ty;
            TypeImg.sprite = CODUtil.GetHeroTypeSpriteByType(_currenttype, true);
            TypeImg.SetNativeSize();
        } 
        
        public int GetType()
        {
            return _currenttype;
        }
    }
}
