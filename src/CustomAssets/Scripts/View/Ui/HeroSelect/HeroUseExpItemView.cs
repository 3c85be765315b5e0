/*
 * Lets the player spend experience items on a hero, with a live preview while the button is held.
 * A press-and-hold on the LongTimeTouchRect fires repeated ticks. Each tick adds item experience
 * to a local copy of level and experience and redraws the bar. When the player lets go, one
 * level-up request goes to the server carrying the total count. Server and inventory events then
 * rebuild the view from real data. The preview fields (_currentlevel, _currentexp, _currentmaxexp,
 * _maxLevel) are reset by SetHero on every Refresh.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using UFramework;
using CustomAssets.Scripts.ModelView.Ui.Hero;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Model.Tip;
using Assets.CustomAssets.Scripts.Foundation.Network.Socket;
using Assets.CustomAssets.Scripts.Foundation.Sound;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Com.Albetro.Cod.Protocol;

namespace CustomAssets.Scripts.View.Ui.HeroSelect
{
    public class HeroUseExpItemView : Window<HeroUseExpItemModelView>
    {
        [SerializeField] protected Button BackBtn;
        [SerializeField] protected Button SureBtn;
        [SerializeField] protected ScrollRect Scroll;
        [SerializeField] protected HeroExpRect Rectr;
        [SerializeField] protected Slider Bar;
        [SerializeField] protected Text CurrentTxt;
        [SerializeField] protected Text TotalTxt;
        [SerializeField] protected Text CurrentLevelTxt;
        [SerializeField] protected Text NextLevelTxt;
        [SerializeField] protected Text ItemDetailTxt;
        [SerializeField] protected LongTimeTouchRect Touc;
        [SerializeField] protected TipsGroup LevelUpTips;


        /// <summary>
        /// Level cap for the hero's current star, read from the star config's UnLockLevel.
        /// </summary>
        private int _maxLevel;

        private int _currentlevel;
        private int _currentexp;
        /// <summary>
        /// Experience needed to reach the next level; set to 0 once the hero is capped.
        /// </summary>
        private int _currentmaxexp;


        private int _upable;


        private readonly List<HeroExpRect> _list = new List<HeroExpRect>();

        private HeroExpRect _currentSelectRect;
        private bool _useItemAble;


        private Item _currentSelectItemGds;
        private long _currentSelectId;

        /// <summary>
        /// Ticks since the hold began; from the tenth tick onward each tick uses 10 items instead
        /// of 1.
        /// </summary>
        private int _currentTimes; //长按持续次数
        /// <summary>
        /// Items counted so far in this hold. It is sent as the request's Num and can never exceed
        /// the selected stack's Count.
        /// </summary>
        private int _currentSelectCount; //  当前选中经验卡片的数量




        /// <summary>
        /// These are static events, so every open instance of this view would react to any
        /// LongTimeTouchRect or HeroExpRect. OnDisable removes the same handlers.
        /// </summary>
        private void OnEnable()
        {
            HeroExpRect.ItemSelect += ItemSelect;
            EventHelper.ItemUpdate += ItemUpdate;
            EventHelper.HeroUpdate += HeroUpdate;

            // The hold ticks every 0.5 seconds instead of the default 1 second.
            Touc.SetDeltaTime(0.5f); //长按 发包间隔设置
            LongTimeTouchRect.TouchStartEvent += TouchStartEvent;
            LongTimeTouchRect.TouchTimesEvent += TouchTimesEvent;
            LongTimeTouchRect.TouchEndEvent += TouchEndEvent;

            BackBtn.onClick.AddListener(OnBackClick);
            

        }

        private void OnBackClick()
        {
            Close(WindowAni.CloseAniNone);
        }

        private void OnDisable()
        {
            HeroExpRect.ItemSelect -= ItemSelect;
            EventHelper.ItemUpdate -= ItemUpdate;
            EventHelper.HeroUpdate -= HeroUpdate;

            LongTimeTouchRect.TouchStartEvent -= TouchStartEvent;
            LongTimeTouchRect.TouchTimesEvent -= TouchTimesEvent;
            LongTimeTouchRect.TouchEndEvent -= TouchEndEvent;
            BackBtn.onClick.RemoveListener(OnBackClick);
        }

        /// <summary>
        /// Reloads the hero by KeyId from the player model and redraws it, dropping any local
        /// preview for server values.
        /// </summary>
        private void HeroUpdate()
        {
            ProtoHero ph = PlayerModel.PlayerData.GetHeroDataByKeyId(ModelView.Data.KeyId);
            ModelView.Data = ph;
            Refresh();
        }


        //时间经验事件相应
        private void TouchStartEvent()
        {
            _currentTimes = 0;
            _currentSelectCount = 0;
        }

        /// <summary>
        /// Runs on each hold tick, including the first tick, which fires at once on press. Ticks
        /// 1–9 add 1 item each and later ticks add 10. For example, after 12 ticks the count is 9 +
        /// 3×10 = 39. If a step would go past the owned Count, it is undone and the tick shows
        /// nothing. With 15 owned, tick 10 would reach 19, so it falls back to 9 and stays there.
        /// </summary>
        private void TouchTimesEvent()
        {
            // At the cap, the button and the hold are disabled and a max-level notice is shown
            // instead of adding experience.
            if (_currentlevel >= _maxLevel)
            {
                SureBtn.interactable = false;
                Touc.SetTouchAble(SureBtn.interactable);
                MessageBoxManager.Show(new MessageBoxInfo
                {
                    Contents = LangUtil.GetString(LangUtil.GetString("IDS_Tips_Hero_Maxlevel")),
                    ConfirmText = LangUtil.GetString("UI_Common_Confirm"),
                    ConfirnAction = Empty
                });
                return;
            }
            _currentTimes++;
            int count = 1;
            if (_currentTimes>=10)
            {
                count = 10;
            }
            _currentSelectCount += count;
            if (_currentSelectCount > _currentSelectRect.GetData().Count)
            {
                _currentSelectCount -= count;
                return;
            }
            _currentSelectRect.ShowTxt(count, _currentSelectCount);
            // Each item grants Param2 experience from its item config; the tick's gain is count ×
            // Param2.
            int exp = _currentSelectItemGds == null ? 0 : _currentSelectItemGds.Param2;
            exp = count*exp;

            UpdateExpAct(exp);
        }
        private void Empty()
        {
            
        }
        private void TouchEndEvent()
        {
            // A release with no selected item or no counted items sends nothing, since
            // LongTimeTouchRect posts the end event on every pointer up.
            if (_currentSelectId == 0 || _currentSelectCount == 0)
            {
                return;
            }
            ReqHeroLevelUp req = new ReqHeroLevelUp();
            req.HeroKeyId = ModelView.Data.KeyId;
            req.ItemUUid = _currentSelectId;
            req.Num = _currentSelectCount;
            PomeloClient.Instance.Request(CmdWrapper.Types.CmdType.ReqHeroLevelUp, req, BackMsg);
            // Resetting the counters here keeps the next hold from adding to the count that was
            // just sent.
            _currentTimes = 0;
            _currentSelectCount = 0;
        }
        /// <summary>
        /// Selects the rect whose item Id matches, clears the highlight on the one selected before,
        /// and shows the item's description. The hold and the button are enabled only while the
        /// hero is below the cap.
        /// </summary>
        private void ItemSelect(ProtoItem obj)
        {
            _currentSelectId = obj.Id;
            HeroExpRect hr = null;
            foreach (var rect in _list)
            {
                if (rect.GetData().Id == obj.Id)
                {
                    hr = rect;
                    break;
                }
            }
            if (_currentSelectRect != null)
            {
                _currentSelectRect.SetSelect(false);
            }
            if (hr != null)
            {
                _currentSelectRect = hr;
                _currentSelectRect.SetSelect(true);
            }

           
            SureBtn.interactable = _currentlevel < _maxLevel;
            Touc.SetTouchAble(SureBtn.interactable);
            _currentSelectItemGds = GdsManager.Instance.GetGds<GdsItem>().GetItemById(obj.ItemId);
            ItemDetailTxt.text = LangUtil.GetString(_currentSelectItemGds.Descript);
        }

        /// <summary>
        /// Resets the preview from the hero's real level, experience and star, then rebuilds the
        /// item list. Below the cap, the next-level requirement comes from the hero level config
        /// for level + 1. At the cap it is 0 and "Max Level" is shown. The "n0" format adds group
        /// separators, for example 12345 as "12,345" in an English culture.
        /// </summary>
        public void SetHero(ProtoHero ph)
        {
            
            _currentlevel = ph.Level;
            _currentexp = ph.Exp;
            StarAttribute sa = GdsManager.Instance.GetGds<GdsStarAttribute>().GetItemById(ph.Star);
            _maxLevel = sa.UnLockLevel;
            if (_currentlevel < _maxLevel)
            {
                HeroLevelData hld = GdsManager.Instance.GetGds<GdsHeroLevelData>().GetItemById(_currentlevel + 1);
                _currentmaxexp = hld.HeroExp;
                _useItemAble = true;
                CurrentTxt.text = _currentexp.ToString("n0");
                TotalTxt.text = "/" + _currentmaxexp.ToString("n0");
                NextLevelTxt.text = "Lv." + (ph.Level + 1);
            }
            else
            {
                _currentmaxexp = 0;
                _useItemAble = false;
                CurrentTxt.text = "Max Level";
                TotalTxt.text = string.Empty;
                NextLevelTxt.text = "Lv." + ph.Level;
            }
            Bar.maxValue = _currentmaxexp;
            Bar.value = _currentexp;

            CurrentLevelTxt.text = "Lv." + ph.Level;

            CheclItem();
        }

        /// <summary>
        /// Syncs rects that already exist with the current experience items. Rects whose item Id is
        /// gone are removed; new items get no rect here.
        /// </summary>
        private void ItemUpdate()
        {
            List<ProtoItem> pelist = PlayerModel.PlayerData.GetExpItem();
            List<HeroExpRect> removelist = new List<HeroExpRect>();
            foreach (var rect in _list)
            {
                bool isexit = false;
                foreach (var pe in pelist)
                {
                    if (rect.GetData().Id == pe.Id)
                    {
                        rect.SetData(pe);
                        isexit = true;
                        break;
                    }
                }
                if (!isexit)
                {
                    removelist.Add(rect);
                }
            }
            foreach (var rect in removelist)
            {
                // If the removed rect was selected, the selection is cleared so later ticks and
                // releases have no stale item.
                if (rect == _currentSelectRect)
                {
                    _currentSelectRect = null;
                    _currentSelectId = 0;
                    SureBtn.interactable = false;
                    Touc.SetTouchAble(SureBtn.interactable);
                }
                _list.Remove(rect);
                Destroy(rect.gameObject);
            }
        }

        /// <summary>
        /// Rebuilds every rect from the player's experience items, ordered by ProtoItemSort, then
        /// restores the selection by item Id or selects the first item.
        /// </summary>
        private void CheclItem()
        {
            foreach (var rect in _list)
            {
                Destroy(rect.gameObject);
            }
            _list.Clear();
            List<ProtoItem> pelist = PlayerModel.PlayerData.GetExpItem();
            pelist.Sort(ProtoItemSort);
            foreach (var pe in pelist)
            {
                HeroExpRect rect = Rectr.AddChildAsLastSibling<HeroExpRect>(Scroll.content);
                rect.SetData(pe);
                _list.Add(rect);
            }
            if (_currentSelectRect != null)
            {
                foreach (var rect in _list)
                {
                    // The old rects were only queued for destruction above, so the old selection's
                    // data can still be read here to find its new rect by Id.
                    if (_currentSelectRect.GetData().Id == rect.GetData().Id)
                    {
                        _currentSelectRect = rect;
                        _currentSelectRect.SetSelect(true);
                        break;
                    }
                }
            }
            else
            {
                if (_list.Count > 0)
                {
                    // pelist and _list share the same order, so pelist[0] is the first rect shown.
                    ItemSelect(pelist[0]);
                }
            }
        }

        /// <summary>
        /// Higher config Sort values come first; equal values return 0 and can end up in any order.
        /// </summary>
        private int ProtoItemSort(ProtoItem a, ProtoItem b)
        {
            Item itemA = GdsManager.Instance.GetGds<GdsItem>().GetItemById(a.ItemId);
            Item itemB = GdsManager.Instance.GetGds<GdsItem>().GetItemById(b.ItemId);
            if (itemA.Sort > itemB.Sort)
            {
                return -1;
            }
            if (itemA.Sort < itemB.Sort)
            {
                return 1;
            }
            return 0;
        }



        /// <summary>
        /// Applies a tick's experience to the local preview only; the server is updated when the
        /// hold ends.
        /// </summary>
        private void UpdateExpAct(int exp)
        {
            if (!_useItemAble)
            {
                return;
            }
            _currentexp += exp;
            int oldlevel = _currentlevel;
            // Checked before UpdateCurrentLevel, which lowers _currentexp and changes
            // _currentmaxexp.
            bool isAddLevel = _currentexp >= _currentmaxexp;
            // Once the cap is reached, further gains are ignored until SetHero runs again.
            if (UpdateCurrentLevel()) //判断是否满了
            {
                _useItemAble = false;
            }
            else
            {
                _useItemAble = true;
            }

            if (isAddLevel)
            {
                // The old attack/defence pair is read while ModelView.Data still has the old
                // level. A clone with the new level gives the new pair, and only then is
                // ModelView.Data raised, so the next level-up compares from this level.
                Vector2 oldAttribute = CODUtil.GetHeroDataByTypeIdAndStarAndLevel(ModelView.Data);
                ProtoHero newph = ModelView.Data.Clone();
                newph.Level = _currentlevel;
                Vector2 newAttribute = CODUtil.GetHeroDataByTypeIdAndStarAndLevel(newph);
                List<LevelUpTipsData> lutList = new List<LevelUpTipsData>();
                LevelUpTipsData lutd = new LevelUpTipsData
                {
                    TypeName = "Attack",
                    OldNum = oldAttribute.x.ToString(),
                    NewNum = newAttribute.x.ToString()
                };
                lutList.Add(lutd);

                lutd = new LevelUpTipsData
                {
                    TypeName = "Deffence",
                    OldNum = oldAttribute.y.ToString(),
                    NewNum = newAttribute.y.ToString()
                };
                lutList.Add(lutd);

                TipsGroup tp = LevelUpTips.AddChildAsLastSibling<TipsGroup>(transform);
                tp.SetDatas(lutList);

                ModelView.Data.Level = _currentlevel;
                SoundManager.PlayAudioEffect(AudioNameEnum.Ui_Default_HeroLevelUp.ToString());
            }
            

            Bar.maxValue = _currentmaxexp;
            Bar.value = _currentexp;

            CurrentTxt.text = _currentexp.ToString("n0");
            TotalTxt.text = "/" + _currentmaxexp.ToString("n0");
            CurrentLevelTxt.text = "Lv." + _currentlevel;
            NextLevelTxt.text = "Lv." + (_currentlevel + 1);

            
        }

        /// <summary>
        /// Turns surplus experience into levels, one step per call, recursing while enough remains.
        /// Example: level 5 needs 100, experience 340 → level 6 with 240; if level 7 needs 200 →
        /// level 7 with 40. The branch that reaches _maxLevel sets the requirement to 0 and returns
        /// true.
        /// </summary>
        private bool UpdateCurrentLevel()
        {
            if (_currentexp >= _currentmaxexp)
            {
                _currentlevel++;
                _currentexp = _currentexp - _currentmaxexp;
                if (_currentlevel < _maxLevel)
                {
                    HeroLevelData hld =
                        GdsManager.Instance.GetGds<GdsHeroLevelData>().GetItemById(_currentlevel + 1);
                    _currentmaxexp = hld.HeroExp;
                    UpdateCurrentLevel();
                }
                else
                {
                    _currentmaxexp = 0;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Parses the level-up response and passes the hero it returns to the player model.
        /// </summary>
        private void BackMsg(byte[] data)
        {
            ResHeroLevelUp rhrup = ResHeroLevelUp.Parser.ParseFrom(data);
            PlayerModel.PlayerData.UpdateHeroData(rhrup.Hero, true);
        }

        /// <summary>
        /// Every refresh goes through SetHero, so the view is rebuilt from ModelView.Data.
        /// </summary>
        protected override void Refresh(object dataChangedInfos = null)
        {
            SetHero(ModelView.Data);
            
        }

        
    }


}
