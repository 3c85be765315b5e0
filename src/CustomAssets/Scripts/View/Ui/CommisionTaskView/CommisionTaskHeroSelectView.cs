/*
 * Lets the player fill a commission's hero slots and send the start request. Refresh reads the
 * commission's hero, time, reward and extra-reward config records to set each slot's required
 * type, the duration text and the merged reward icons, then builds a scrollable card for each idle
 * hero, optionally filtered by arms type. Heroes enter slots through card clicks or the auto
 * button and leave through the slots' cancel event. _heroids tracks which hero ids sit in slots,
 * so cards get highlighted and auto-fill skips them. Start stays interactable only while every
 * slot is filled, and the server reply updates the player's commission data and closes the window.
 */
using System;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.Network.Socket;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using Com.Albetro.Cod.Protocol;
using CustomAssets.Scripts.ModelView.Ui.Task;
using CustomAssets.Scripts.View.Ui.BackPackView;
using CustomAssets.Scripts.View.Ui.Components;
using UFramework;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.CommisionTaskView
{
    public class CommisionTaskHeroSelectView : Window<CommisionTaskHeroSelectModelView>
    {
        [SerializeField]
        protected Button BackBtn;
        [SerializeField]
        protected Button StartBtn;
        [SerializeField]
        protected Button AutoBtn;
        [SerializeField]
        protected SortGroup Sortg;
        /// <summary>
        /// The slots that make up the team; their order fixes both the type assigned from
        /// _herotypes and the order of hero ids in the start request.
        /// </summary>
        [SerializeField]
        protected CommisionHeroRect[] Heros;
        [SerializeField]
        protected Text EnagyTxt;
        [SerializeField]
        protected Text MoneyTxt;
        [SerializeField]
        protected Text DiaTxt;
        [SerializeField]
        protected Text TimeTxt;
        [SerializeField]
        protected RectTransform ItemBox;
        [SerializeField]
        protected ItemRect Item;
        [SerializeField]
        protected ScrollRect HeroBox;
        [SerializeField]
        protected CommisionTaskHeroRect Hero;
        private readonly List<ItemRect> _rewardlist=new List<ItemRect>();
        /// <summary>
        /// Required type per slot, filled in config order by RefleshHeroType and read by index for
        /// each entry of Heros.
        /// </summary>
        private int[] _herotypes=new int[3];
        private readonly List<CommisionTaskHeroRect> _herolist=new List<CommisionTaskHeroRect>();
        /// <summary>
        /// KeyIds of heroes currently placed in slots; used to skip them in auto-fill and to toggle
        /// card highlights.
        /// </summary>
        private readonly HashSet<long> _heroids=new HashSet<long>();
        /// <summary>
        /// Arms type chosen in the sort group; 0 means no filter, so every idle hero gets a card.
        /// </summary>
        private int _currentSortType;

        /// <summary>
        /// The hero events are static, so subscribing only while enabled and removing in OnDisable
        /// keeps a hidden window from reacting and stops the handler being added twice.
        /// </summary>
        private void OnEnable()
        {
            CommisionHeroRect.HeroCancle+=HeroCancle;
            CommisionTaskHeroRect.HeroClick+=HeroClick;
        }
        private void OnDisable()
        {
            CommisionHeroRect.HeroCancle-=HeroCancle;
            CommisionTaskHeroRect.HeroClick-=HeroClick;
        }

        /// <summary>
        /// Runs when a slot gives back its hero: frees the id, unhighlights the matching card and
        /// rechecks whether Start can be pressed.
        /// </summary>
        private void HeroCancle(long ph)
        {
            _heroids.Remove(ph);
            SetHeroRectSelectType(ph,false);
            RefleshBtn();
        }
        /// <summary>
        /// Places the clicked hero into the first empty slot; when every slot is full nothing is
        /// placed, but the button state is still rechecked.
        /// </summary>
        private void HeroClick(ProtoHero ph)
        {
            foreach (var hero in Heros)
            {
                if(hero.GetHero()==null){
                    hero.SetHero(ph);
                    _heroids.Add(ph.KeyId);
                    SetHeroRectSelectType(ph.KeyId,true);
                    break;
                }
            }
            RefleshBtn();
        }
        /// <summary>
        /// Only the first card with a matching KeyId is changed; a hero with no card, for example
        /// one hidden by the type filter, changes nothing.
        /// </summary>
        private void SetHeroRectSelectType(long id,bool able)
        {
            foreach (var herorect in _herolist)
            {
                if(herorect.GetData().KeyId==id){
                    herorect.SetSelect(able);
                    break;
                }
            }
        }
        // Use this for initialization
        private void Start()
        {
            BackBtn.onClick.AddListener(OnBackClick);
            StartBtn.onClick.AddListener(OnStartClick);
            AutoBtn.onClick.AddListener(OnAutoClick);
            // Assignment rather than +=, so this view is the only handler of sort changes.
            Sortg.ChangeEvent=SortEvent;
        }
        /// <summary>
        /// Rebuilding the list creates fresh cards, so heroes already sitting in slots must be
        /// highlighted again afterwards.
        /// </summary>
        private void SortEvent(int id)
        {
            _currentSortType=id;
            RefleshHeroListData();
            foreach (var item in Heros)
            {
                if(item.GetHero()!=null){
                    foreach (var herorect in _herolist)
                    {
                        if(item.GetHero().KeyId==herorect.GetData().KeyId){
                            herorect.SetSelect(true);
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// For each empty slot, picks the highest-level idle hero not already chosen whose ArmsType
        /// includes the slot's type; if none matches, it falls back to the highest-level idle
        /// unchosen hero of any type. Adding each pick to _heroids at once keeps the same hero from
        /// filling two slots.
        /// </summary>
        private void OnAutoClick()
        {
            foreach (var hero in Heros)
            {
                if(hero.GetHero()==null){
                    List<ProtoHero> list = new List<ProtoHero>();
                    // The slot's required type, set earlier by RefleshHeroType.
                    int herotype = hero.GetType();
                    foreach (var h in PlayerModel.PlayerData.HeroData)
                    {
                        if(_heroids.Contains(h.KeyId)){
                            continue;
                        }
                         if(h.HeroState!=HeroState.Idle){
                            continue;
                        }
                        HeroList otherconfig = GdsManager.Instance.GetGds<GdsHeroList>().GetItemById(h.TypeId);
                        if(otherconfig.ArmsType.Contains(herotype)){
                            list.Add(h);
                        }
                    }
                    // Descending by level, so list[0] is the strongest candidate; for equal levels
                    // List.Sort does not keep a fixed order.
                    list.Sort(HeroLevelSort);
                    if(list.Count>0){
                        hero.SetHero(list[0]);
                        _heroids.Add(list[0].KeyId);
                        SetHeroRectSelectType(list[0].KeyId,true);
                    }else{
                        // Fallback pass without the type check, used only when no idle hero of the
                        // slot's type is left.
                        list=new List<ProtoHero>();
                        foreach (var h in PlayerModel.PlayerData.HeroData)
                        {
                            if(_heroids.Contains(h.KeyId)){
                                continue;
                            }
                            if(h.HeroState!=HeroState.Idle){
                                continue;
                            }
                            list.Add(h);
                        }
                        list.Sort(HeroLevelSort);
                        if(list.Count>0){
                            hero.SetHero(list[0]);
                            _heroids.Add(list[0].KeyId);
                            SetHeroRectSelectType(list[0].KeyId,true);
                        }else{
                            // Reached when no idle, unchosen hero remains; the slot stays empty
                            // and Start stays disabled.
                            Debug.Log("英雄不够了");
                        }
                    }
                }
            }
            RefleshBtn();
        }
        private int HeroLevelSort(ProtoHero x,ProtoHero y){
            if(x==null){
                if(y==null){
                    return 0;
                }else{
                    return 1;
                } 
            }
            if(y==null){
                return 1;
            }
            // Higher level sorts first: Level 12 against Level 8 returns -1, so the level 12 hero
            // comes before the level 8 one.
            if(x.Level>y.Level)
                return -1;
            if(x.Level<y.Level)
                return 1;
            return 0;
        }
        /// <summary>
        /// Sends the commission's EntityId together with the KeyIds of the filled slots in slot
        /// order; empty slots are skipped.
        /// </summary>
        private void OnStartClick(){
            ReqStartCommission req = new ReqStartCommission();
            req.EntityId=ModelView.CurrentData.EntityId;
            foreach (var item in Heros)
            {
                if(item.GetHero()!=null){
                    req.HeroEntityId.Add(item.GetHero().KeyId);
                }
            }
            NoObjSingleton<PomeloClient>.Instance.Request(CmdWrapper.Types.CmdType.ReqStartCommission, req, BackMsg);
        }
        /// <summary>
        /// Callback for the start request: parses the reply, hands the returned commission info and
        /// the current commission data to the player model, then closes without animation.
        /// </summary>
        private void BackMsg(byte[] data){
            ResStartCommission msg = ResStartCommission.Parser.ParseFrom(data);
            PlayerModel.PlayerData.UpdateCommisionInfo(msg.CommissionInfo,ModelView.CurrentData,true);
             Close(WindowAni.CloseAniNone);
        }
        private void OnBackClick()
        {
            Close(WindowAni.CloseAniNone);
        }
        /// <summary>
        /// Config data runs first so slot types are set before the hero cards are rebuilt.
        /// </summary>
        protected override void Refresh(object dataChangedInfos = null)
        {
            RefleshGdsData();
            RefleshHeroListData();
            
        }
        /// <summary>
        /// Destroys the previous cards before creating new ones, so repeated refreshes or sort
        /// changes never stack duplicates.
        /// </summary>
        private void RefleshHeroListData(){
            foreach (var item in _herolist)
            {
                Destroy(item.gameObject);
            }
            _herolist.Clear();
            foreach (var hero in PlayerModel.PlayerData.HeroData)
            {
                if(hero.HeroState!=HeroState.Idle){
                    continue;
                }
                // With a type filter, heroes whose config ArmsType lacks the chosen type get no
                // card.
                if(_currentSortType!=0){
                    HeroList otherconfig = GdsManager.Instance.GetGds<GdsHeroList>().GetItemById(hero.TypeId);
                    if(!otherconfig.ArmsType.Contains(_currentSortType)){
                        continue;
                    }
                }
               var item = Utility.AddChildAsLastSibling<CommisionTaskHeroRect>(Hero,HeroBox.content,null);
                item.SetData(hero);
                _herolist.Add(item);
            }
            // Content width grows by 177 per card to match the horizontal scroll: 5 cards give a
            // width of 885.
            HeroBox.content.sizeDelta=new Vector2(_herolist.Count*177,0);
        }
        /// <summary>
        /// Looks up the four config records named by the current commission's ids and passes each
        /// to its display step.
        /// </summary>
        private void RefleshGdsData()
        {
            CommissionHero heroconfig = GdsManager.Instance.GetGds<GdsCommissionHero>().GetItemById(ModelView.CurrentData.CommissionHeroConfigId);
            CommissionTime timeconfig = GdsManager.Instance.GetGds<GdsCommissionTime>().GetItemById(ModelView.CurrentData.CommissionTimeConfigId);
            CommissionReward rewardconfig = GdsManager.Instance.GetGds<GdsCommissionReward>().GetItemById(ModelView.CurrentData.CommissionRewardConfigId);
            CommissionExtraReward extrarewardconfig = GdsManager.Instance.GetGds<GdsCommissionExtraReward>().GetItemById(ModelView.CurrentData.CommissionExtraRewardConfigId);
            RefleshTime(timeconfig);
            RefleshReward(rewardconfig,extrarewardconfig);
            RefleshHeroType(heroconfig);
        }
        /// <summary>
        /// Expands the four per-type counts into one slot-type list in the order type 1, 2, 3, 4:
        /// counts 1, 0, 2, 0 give [1, 3, 3]. Slot i then gets entry i.
        /// </summary>
        private void RefleshHeroType(CommissionHero heroconfig){
            int index=0;
            if(heroconfig.HeroType1!=0){
                for (int i = 0; i < heroconfig.HeroType1; i++)
                {
                    _herotypes[index]=1;
                    index++;
                }
            }
            if(heroconfig.HeroType2!=0){
                for (int i = 0; i < heroconfig.HeroType2; i++)
                {
                    _herotypes[index]=2;
                    index++;
                }
            }
            if(heroconfig.HeroType3!=0){
                for (int i = 0; i < heroconfig.HeroType3; i++)
                {
                    _herotypes[index]=3;
                    index++;
                }
            }
            if(heroconfig.HeroType4!=0){
                for (int i = 0; i < heroconfig.HeroType4; i++)
                {
                    _herotypes[index]=4;
                    index++;
                }
            }
            for (int i = 0; i < Heros.Length; i++)
            {
                Heros[i].SetType(_herotypes[i]);
            }
        }

        /// <summary>
        /// Merges the base and extra drop shows by item id: base item 101 x50 plus extra item 101
        /// x20 shows as 101 x70. Only items listed in the base show appear, and ItemId and Count
        /// are read as parallel lists with the same index.
        /// </summary>
        private void RefleshReward(CommissionReward rewardconfig,CommissionExtraReward extrarewardconfig){
            DropShow rewardshow = GdsManager.Instance.GetGds<GdsDropShow>().GetItemById(rewardconfig.DropShowId);
            DropShow extrarewardshow = GdsManager.Instance.GetGds<GdsDropShow>().GetItemById(extrarewardconfig.DropShowId);
            // These three labels are reset to +0 and are not changed anywhere else in this view.
            EnagyTxt.text="+0";
            MoneyTxt.text="+0";
            DiaTxt.text="+0";
            List<int> ids=new List<int>();
            List<int> nums=new List<int>();
            for (int i = 0; i < rewardshow.ItemId.Count; i++)
            {
                bool hasextra=false;
                for (int j = 0; j < extrarewardshow.ItemId.Count; j++)
                {
                    if(extrarewardshow.ItemId[j]==rewardshow.ItemId[i]){
                        ids.Add(rewardshow.ItemId[i]);
                        // Only the first matching extra entry is added, because the inner loop
                        // breaks after it.
                        nums.Add(rewardshow.Count[i]+extrarewardshow.Count[j]);
                        hasextra=true;
                        break;
                    }
                }
                if(!hasextra){
                    ids.Add(rewardshow.ItemId[i]);
                    nums.Add(rewardshow.Count[i]);
                }
            }
            // Old reward icons are destroyed before new ones are made, so refreshing does not
            // duplicate them.
            foreach (var item in _rewardlist)
            {
                Destroy(item.gameObject);
            }
            _rewardlist.Clear();
            for (int i = 0; i < ids.Count; i++)
            {
                ItemRect item = Utility.AddChildAsLastSibling<ItemRect>(Item,ItemBox,null);
                // Icons are drawn at half the template's scale.
                item.transform.localScale=Vector3.one*0.5f;
                item.SetItemId(ids[i]);
                item.SetNum(nums[i]);
                item.SetNew(false);
                _rewardlist.Add(item);
            }

        }
        /// <summary>
        /// The config time is in seconds and is formatted for display.
        /// </summary>
        private void RefleshTime(CommissionTime timeconfig){
            TimeTxt.text=Utility.FormatTimeFromSeconds(timeconfig.Time);
        }
        /// <summary>
        /// Start is enabled only when every slot holds a hero; one empty slot disables it.
        /// </summary>
        private void RefleshBtn(){
            bool interactable =true;
            foreach (var item in Heros)
            {
                if(item.GetHero()==null){
                    interactable=false;
                    break;
                }
            }
            StartBtn.interactable=interactable;
        }
    }
}
