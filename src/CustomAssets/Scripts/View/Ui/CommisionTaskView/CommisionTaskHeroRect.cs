/*
 * One hero entry in the team task hero list. SetData shows the level, the portrait and the icon of
 * the first arms type from the hero table. A click is forwarded through the static HeroClick only
 * when the entry is not marked selected and the hero is Available. The selected state is set only
 * from outside, through SetSelect.
 */
using System;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using Com.Albetro.Cod.Protocol;
using UFramework;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.CommisionTaskView
{
    /// <summary>
    /// 英雄的列表类型
    /// </summary>
    public class CommisionTaskHeroRect : MonoBehaviour
    {
        public static Action<ProtoHero> HeroClick;
        [SerializeField]
        protected Image HeroImg;
        [SerializeField]
        protected Image TypeImg;
        [SerializeField]
        protected Text LevelTxt;
        [SerializeField]
        protected GameObject SelectObj;
        [SerializeField]
        protected Button SelectBtn;


        private ProtoHero _ph;
        /// <summary>
        /// Set only by SetSelect. While it is true, clicks are ignored, so a hero already chosen is
        /// not posted again.
        /// </summary>
        private bool _select = false;

        private void Start()
		{
            SelectBtn.onClick.AddListener(OnBtnClick);
		}

        //如果英雄被使用
        private void OnBtnClick()
        {
            if(!_select)
            {
                if (_ph.HeroState == HeroUseState.Available)
                {
                    Utility.SafePostEvent<ProtoHero>(HeroClick, _ph);
                }
                else
                {
                    // A busy hero only logs an error, and nothing is posted.
                    Debug.LogError("当前英雄忙碌中");
                }
            }     
        }

        public void SetData(ProtoHero ph)
        {
            _ph = ph;
            LevelTxt.text = _ph.Level.ToString();
            var hl = GdsManager.Instance.GetGds<GdsHeroList>().GetItemById(_ph.TypeId);
            HeroImg.sprite = CODUtil.GetHeroIconSpritByName(hl.Portrait);
            // Only the first entry of ArmsType is shown, so that list must not be empty.
            TypeImg.sprite = CODUtil.GetHeroTypeSpriteByType(hl.ArmsType[0], true);
            TypeImg.SetNativeSize();
            // The transform scale halves the icon after SetNativeSize has sized it to the sprite.
            TypeImg.transform.localScale = Vector3.one * 0.5f;
        }

        public ProtoHero GetData()
        {
            return _ph;
        }

        public void SetSelect(bool value)
        {
            _select = value;
            SelectObj.SetActive(_select);
		}
    }
}
