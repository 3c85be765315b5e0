/*
 * Lets the player shorten a running timer (building, area unlock, commission, soldier training or
 * healing) by spending speed-up items or currency. Refresh decides whether the Build/Work tabs
 * show, and TogChange picks ModelView.CurrentData from up to two entries in CurrentList. ShowType
 * then rebuilds the item strip and picks a default item, FillData sets the amount slider, and a
 * coroutine runs SecondEvent every second to update the countdown, slider limit and currency cost.
 * OnUseClick sends the request for CurrentData.Sender and shortens EndTime locally. In every
 * request a selected ProtoItem with ItemId 13, as built by OnGoldSpeedClick, switches the cost
 * type to currency.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.BackPack;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.NetManager;
using Assets.CustomAssets.Scripts.Model.Player;
using CustomAssets.Scripts.ModelView.Ui.BackPack;
using Assets.CustomAssets.Scripts.View.UiManager;
using CustomAssets.Scripts.Foundation.VersionBranch;
using CustomAssets.Scripts.View.Components;
using Com.Albetro.Cod.Protocol;
using DG.Tweening;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.BackPackView
{
	public class ItemSpeedUpView : Window<ItemSpeedUpModelView>
	{
		#region Fields
		[SerializeField] protected Button BackBtn;
		[SerializeField] protected GameObject TogsObj;
		[SerializeField] protected CodToggle BuildTog;
		[SerializeField] protected CodToggle WorkTog;
		[SerializeField] protected Slider TimeBar;
		[SerializeField] protected Text TimeTxt;
		[SerializeField] protected ScrollRect Scroll;
		[SerializeField] protected Button RightBtn;
		[SerializeField] protected Button LeftBtn;
		[SerializeField] protected ItemRect Rec;
		[SerializeField] protected Text DetailTxt;
		[SerializeField] protected Text useItemCountTxt;
		[SerializeField] protected Text haveItemCountTxt;
        [SerializeField] protected Slider DragBar;
		[SerializeField] protected Text SpeedTimeTxt;
        [SerializeField] protected Button JiaBtn;
		[SerializeField] protected Button JianBtn;
		[SerializeField] protected Button UseBtn;
	    [SerializeField] protected GameObject GoldSpeedObj;
	    [SerializeField] protected Button GoldSpeedBtn;
	    [SerializeField] protected Text SpeedGoldTxt;

		/// <summary>
		/// Item cells in display order: speed-type items first, then Normal items, each group
		/// sorted by ItemId; _index is the selected cell and indexes this list.
		/// </summary>
		private readonly List<ItemRect> _currentlist = new List<ItemRect>();
		/// <summary>
		/// Handle of the CountDown coroutine; ShowType stops it before starting a new one and
		/// OnBackClick stops it on close, so only one runs at a time.
		/// </summary>
		private Coroutine _countEvent;
		/// <summary>
		/// Upper bound for the amount slider, derived from the remaining seconds and the selected
		/// item, and never below 1.
		/// </summary>
		private int _dragMaxCount;
		private int _index;
		/// <summary>
		/// The item the slider and Use button act on; when it is null, OnUseClick returns at once
		/// and SecondEvent skips the slider update.
		/// </summary>
		private ProtoItem _currentSelectData;
		/// <summary>
		/// Set by CheckButtonState; true only for a building with less than BaseFreeTime seconds
		/// left.
		/// </summary>
		private bool _FreeState;
		/// <summary>
		/// Currency cost formatted with "n0" thousands separators, so each int.Parse first strips
		/// the commas.
		/// </summary>
		private string _GoldNum;
		
		#endregion
		
		/// <summary>
		/// Shows the tabs only when there is a second timer; that entry's SpeedType chooses the
		/// Work tab label (train or heal). TogChange then selects CurrentData and rebuilds the
		/// view.
		/// </summary>
		protected override void Refresh(object dataChangedInfos = null)
		{
			if (ModelView.CurrentList.Count > 1)
			{
				TogsObj.SetActive(true);
				var speedup = ModelView.CurrentList[1];
                if (speedup.Speedtype == SpeedType.TrainSoldier)
                {
					WorkTog.SetText(LangUtil.GetString("UI_Speed_Tap_Train"));	
                }
                if (speedup.Speedtype == SpeedType.WoundedSoldier)
                {
	                WorkTog.SetText(LangUtil.GetString("UI_Speed_Tap_Heal"));
                }
			}
			else
			{
				TogsObj.SetActive(false);
			}
			TogChange();
		}
		
		#region Life Circles

		protected void OnEnable()
		{
			// Subscribed only while enabled, and OnDisable removes the same handlers, so cell
			// clicks and inventory updates reach only an active window.
			ItemRect.ItemClick += ItemClick;
			EventHelper.ItemUpdate += ShowType;
		}

		protected void OnDisable()
		{
			ItemRect.ItemClick -= ItemClick;
			EventHelper.ItemUpdate -= ShowType;
		}

		void Start()
		{
			BackBtn.onClick.AddListener(OnBackClick);
			RightBtn.onClick.AddListener(OnRightClick);
			LeftBtn.onClick.AddListener(OnLeftClick);
			JiaBtn.onClick.AddListener(OnJiaClick);
			JianBtn.onClick.AddListener(OnJianClick);
			UseBtn.onClick.AddListener(OnUseClick);
            GoldSpeedBtn.onClick.AddListener(OnGoldSpeedClick);
			DragBar.onValueChanged.AddListener(OnDragDrag);
			// Assigned with = rather than added, so these handlers replace any earlier
			// onValueChanged delegate on the toggles.
			BuildTog.onValueChanged = OnBuildTogSelect;
			WorkTog.onValueChanged = OnWorkTogSelect;
			haveItemCountTxt.text = string.Empty;
		}
		
		#endregion

		#region Events

		void OnWorkTogSelect(bool obj)
		{
			if(obj) TogChange();
		}

		void OnBuildTogSelect(bool obj)
		{
			if (obj) TogChange();
		}

		void TogChange()
		{
			// With one timer the first entry is used whatever the tabs say; with two, an on Work
			// tab wins. Example: Count 2 and WorkTog on gives CurrentData = CurrentList[1].
			if (BuildTog.IsOn || ModelView.CurrentList.Count < 2) ModelView.CurrentData = ModelView.CurrentList[0];
			if (WorkTog.IsOn && ModelView.CurrentList.Count > 1) ModelView.CurrentData = ModelView.CurrentList[1];
			ShowType();
		}

		void OnBackClick()
		{
			// The countdown is stopped first so SecondEvent does not keep ticking after the window
			// closes.
			if (_countEvent != null) Utility.UtilityStopCoroutine(_countEvent);
			Close(WindowAni.CloseAniNone, null);
			switch (ModelView.CurrentData.Sender)
			{
				case SpeedUpSender.Commision:
					break;
				case SpeedUpSender.Building:
					break;
				case SpeedUpSender.LockRect:
					break;
			}
		}

		void OnJiaClick()
		{
			// Slider.value is clamped to minValue and maxValue, so repeated presses stop at the
			// ends.
			DragBar.value += 1;
		}

		void OnJianClick()
		{
			DragBar.value -= 1;
		}

		void OnLeftClick()
		{
			// Nothing happens at the first cell; the old cell is deselected before _index moves,
			// so only one cell stays highlighted.
			if (_index > 0)
			{
				_currentlist[_index].SetSelect(false);
				_index--;
				_currentlist[_index].SetSelect(true);
				FillData(_currentlist[_index].GetData());
			}
		}

		void OnRightClick()
		{
			if (_index < _currentlist.Count - 1)
			{
				_currentlist[_index].SetSelect(false);
				_index++;
				_currentlist[_index].SetSelect(true);
				FillData(_currentlist[_index].GetData());
			}
		}

	    void OnGoldSpeedClick()
	    {
	        // ItemId 13 sends every branch in OnUseClick down its currency path, and Count holds
	        // the player's RechargeCurrency.
	        _currentSelectData = new ProtoItem
	        {
	            ItemId = 13,
                Count = (int)PlayerModel.PlayerData.RechargeCurrency
	        };
            // maxValue is raised before value is set so the value is not clamped. Example: "1,250"
            // becomes 1250, OnUseClick sends that amount, and the window closes.
            DragBar.maxValue = int.Parse(_GoldNum.Replace(",", string.Empty));
            DragBar.value = int.Parse(_GoldNum.Replace(",", string.Empty));
            OnUseClick();
            OnBackClick();
	    }
		#endregion

		#region Functions

        /// <summary>
        /// For buildings, seconds left are EndTime minus server time in ms / 1000, and the state is
        /// free below BaseFreeTime. Example: EndTime 1000 and server time 900000 ms leave 100 s.
        /// Other listed senders are never free.
        /// </summary>
        void CheckButtonState()
        {
            switch (ModelView.CurrentData.Sender)
            {
                case SpeedUpSender.Building:
                    const int freetiem = ClientSyncConsts.Building.BaseFreeTime;
                    var time = ModelView.CurrentData.EndTime - (int) (Utility.GetServerTime()/1000);
                    if (time < freetiem)
                    {
                        _FreeState = true;
                    }
                    else
                    {
                        _FreeState = false;
                    }
                    break;
                case SpeedUpSender.Commision:
                case SpeedUpSender.LockRect:
                case SpeedUpSender.SoldierProduction:
                case SpeedUpSender.WoundedSoldier:
                    _FreeState = false;
                    break;
            }

            // In the free state the currency label reads Free instead of a cost, and SecondEvent
            // leaves it unchanged.
            if (_FreeState)
            {
                UseBtn.transform.Find("Text").GetComponent<Text>().text = LangUtil.GetString("UI_Button_Free");
                GoldSpeedBtn.transform.Find("BtnText").GetComponent<Text>().text = LangUtil.GetString("UI_Button_Speedup");
                SpeedGoldTxt.text = LangUtil.GetString("UI_Button_Free");
            }
            else
            {
                UseBtn.transform.Find("Text").GetComponent<Text>().text = LangUtil.GetString("UI_Button_Use");
                GoldSpeedBtn.transform.Find("BtnText").GetComponent<Text>().text = LangUtil.GetString("UI_Button_Speedup");
            }
        }
		//使用
		void OnUseClick()
		{
			if (_currentSelectData == null) return;
			// Read before the send: the items it spends refresh this window, which resets the slider.
			var config = GdsManager.Instance.GetGds<GdsItem>().GetItemById(_currentSelectData.ItemId);
			// Seconds gained are Param3 per item times the slider amount, e.g. 300 × 4 = 1200. For
			// Param2 == 2 items this value is a percent.
			int time = config.Param3 * (int) DragBar.value;
			// Each sender has its own request. All of them pass the selected item's Id and the
			// slider amount.
			switch (ModelView.CurrentData.Sender)
			{
				case SpeedUpSender.Commision:
					ModelView.CurrentData.CommisionSendMsg((_currentSelectData.ItemId == 13 ? ResourceType.Currency : ResourceType.None), _currentSelectData.Id, (int) DragBar.value);
					break;
				case SpeedUpSender.Building:
                    var type = NotifyBuildingSpeedup.Types.SpeedupCostType.TypeItem;
                    if (_currentSelectData.ItemId == 13)
                    {
                        type = NotifyBuildingSpeedup.Types.SpeedupCostType.TypeRechargecurrency;
                    }
				    PlayerNetManager.NotifyBuildingSpeedUp(ModelView.CurrentData.Id, type, _currentSelectData.Id,(int) DragBar.value);
					break;
				case SpeedUpSender.LockRect:
                    var costType = NotifyUnlockAreaSpeedup.Types.CostType.TypeItem;
                    if (_currentSelectData.ItemId == 13)
                    {
                        costType = NotifyUnlockAreaSpeedup.Types.CostType.TypeGold;
                    }
				    PlayerNetManager.NotifyUnlockingAreaSpeedUp((int)ModelView.CurrentData.Id, costType, _currentSelectData.Id, (int)DragBar.value);
					break;
                case SpeedUpSender.SoldierProduction:
                    int isGold = 0;
                    if (_currentSelectData.ItemId == 13)
                    {
                        isGold = 1;
                    }
                    RequestNetManager.SpeedQueue(ModelView.CurrentData.Id, QueueType.ArmsBuild, _currentSelectData.Id, (int) DragBar.value, isGold);
				    break;
				case SpeedUpSender.WoundedSoldier:
                    int isGold1 = _currentSelectData.ItemId == 13 ? 1 : 0;
					RequestNetManager.SpeedQueue(ModelView.CurrentData.Id, QueueType.CureSolider, _currentSelectData.Id, (int) DragBar.value, isGold1);
					break;
			}
            // EndTime is shortened locally so the countdown shows the gain at once.
            var needTime = ModelView.CurrentData.EndTime - (int)(Utility.GetServerTime() / 1000);
			// A percentage item removes that percent of what is left. Example: 600 s left and
			// Param3 25 at amount 1 give 600*25/100 = 150 s off.
			if (config.Param2 == 2)
			{
                int speedTime = ((ModelView.CurrentData.EndTime - (int)(Utility.GetServerTime() / 1000))*time)/100;
				ModelView.CurrentData.EndTime -= speedTime;
				SecondEvent();  
			}
			else if(needTime < time)
			{
				// The gain exceeds the time left, so the window closes instead of adjusting
				// EndTime.
				OnBackClick();
			}
			else
			{
				ModelView.CurrentData.EndTime -= time;
				SecondEvent(); 
			}
			SetTimeBarMaxValue();
		}

		/// <summary>
		/// Handler for ItemRect.ItemClick. The line argument is ignored; index is the position
		/// ShowType gave the cell through SetIndex, so it indexes _currentlist directly.
		/// </summary>
		void ItemClick(int line, int index, ItemAgent pi)
		{
			_currentlist[_index].SetSelect(false);
			_index = index;
			_currentlist[_index].SetSelect(true);
			FillData(pi.ItemData);
		}

		void SetTimeBarMaxValue()
		{
			TimeBar.maxValue = ModelView.CurrentData.TotalTime;
		}

		/// <summary>
		/// Rebuilds everything for CurrentData: timer bar range, item cells, currency cost, default
		/// selection and countdown. It also runs on EventHelper.ItemUpdate, so owned counts refresh
		/// after items are spent.
		/// </summary>
		void ShowType()
		{
			SetTimeBarMaxValue();
			TimeBar.minValue = 0;
		    SpeedType speedtype = ModelView.CurrentData.Speedtype;
			// Old cells are destroyed and the list cleared, so indexes restart at 0.
			foreach (var rect in _currentlist)
			{
				Destroy(rect.gameObject);
			}
			_currentlist.Clear();

			int i = 0;
			var list = PlayerModel.PlayerData.GetItemBySpeedType(speedtype);
			list.Sort(ProtoItemSort);
			foreach (var pi in list)
			{
				var item = new ItemAgent
				{
					ItemData = pi,
					Type = RewardType.Item
				};
				var itemrec = Utility.AddChildAsLastSibling<ItemRect>(Rec, Scroll.content);
				itemrec.SetData(item);
				itemrec.SetIndex(1, i);
				i++;
			    _currentlist.Add(itemrec);
			}
            // Normal items are appended after the type-specific ones in the same strip.
            list = PlayerModel.PlayerData.GetItemBySpeedType(SpeedType.Normal);
            list.Sort(ProtoItemSort);
			foreach (var pi in list)
			{
                var itemrec = Utility.AddChildAsLastSibling<ItemRect>(Rec, Scroll.content);
                var item = new ItemAgent
                {
					ItemData = pi,
					Type = RewardType.Item
				};
			    itemrec.SetData(item);
			    itemrec.SetIndex(1, i);
			    i++;
			    _currentlist.Add(itemrec);
			}
            // Only non-Battle types turn on and price the currency panel. The cost covers the
            // seconds left, less BaseFreeTime for buildings.
            if (speedtype != SpeedType.Battle)
            {
	            GoldSpeedObj.SetActive(true);
	            _GoldNum = speedtype == SpeedType.Building ? PlayerModel.PlayerData.TimeExchangeToGold(ModelView.CurrentData.Speedtype, ModelView.CurrentData.EndTime - (int)(Utility.GetServerTime() / 1000) - ClientSyncConsts.Building.BaseFreeTime).ToString("n0") :
		            PlayerModel.PlayerData.TimeExchangeToGold(ModelView.CurrentData.Speedtype, ModelView.CurrentData.EndTime - (int)(Utility.GetServerTime() / 1000)).ToString("n0");
                SpeedGoldTxt.text = _GoldNum;
            }
			// The content is 240 units wide per cell so every cell fits in the scroll area.
			Scroll.content.sizeDelta = new Vector2(240*_currentlist.Count, 0);
			if (_countEvent != null) Utility.UtilityStopCoroutine(_countEvent);
			// An empty strip hides the slider and disables Use through FillData(null). A single
			// cell is selected directly.
			if (_currentlist.Count <= 0)
			{
				FillData(null);	
			}
			else if (_currentlist.Count == 1)
			{
				_currentlist[0].SetSelect(true);
				FillData(_currentlist[0].GetData());
			}
			else
			{
				// With several cells, picks the item that needs the fewest uses among those whose
				// Param3 does not exceed the time left, skipping item 13. Negative time counts as
				// 0. Example: 3600 s left, Param3 300 needs 12 and Param3 3600 needs 1, so the
				// latter wins. Counts of 99 or more are never picked, and if nothing qualifies the
				// first cell is kept.
				int time = ModelView.CurrentData.EndTime - (int) (Utility.GetServerTime()/1000);
				if (time < 0)
				{
					time = 0;
				}
				_index = 0;
				int count = 99;
				for (int i1 = 0; i1 < _currentlist.Count; i1++)
				{
					var item = GdsManager.Instance.GetGds<GdsItem>().GetItemById(_currentlist[i1].GetData().ItemId);
					if (item.Id == 13)
					{
						continue;
					}
					if (item.Param3 <= time)
					{
					    int num = time/item.Param3;
						if (num < count)
						{
							_index = i1;
							count = num;
						}
					}
				}
				_currentlist[_index].SetSelect(true);
				FillData(_currentlist[_index].GetData());	
			}
			SecondEvent();
			_countEvent = Utility.UtilityStartCoroutine(CountDown());
		}

		/// <summary>
		/// Comparer for List.Sort: ascending ItemId, with equal ids returning 0.
		/// </summary>
		int ProtoItemSort(ProtoItem a, ProtoItem b)
		{
			if (a.ItemId > b.ItemId)
			{
				return 1;
			}
			if (a.ItemId < b.ItemId)
			{
				return -1;
			}
			return 0;
		}

		/// <summary>
		/// Calls SecondEvent and then waits one second, looping until stopped through _countEvent.
		/// </summary>
		IEnumerator CountDown()
		{
			while (true)
			{
				SecondEvent();
				yield return new WaitForSeconds(1f);
			}
		}

		/// <summary>
		/// Per-tick update. It re-checks the free state and tweens the bar over 1 s to elapsed
		/// time, which is maxValue minus seconds left. Example: TotalTime 600 with 150 s left gives
		/// 450.
		/// </summary>
		void SecondEvent()
		{
            CheckButtonState();
			int time = ModelView.CurrentData.EndTime - (int)(Utility.GetServerTime()/1000);
			float value = TimeBar.maxValue - time;
			TimeBar.DOValue(value, 1).SetEase(Ease.Linear);
			TimeTxt.text = Utility.FormatTimeFromSeconds(time);
			// The bar reaches maxValue once no time is left, e.g. 0 s gives 600 ≥ 600, and the
			// window then closes.
			if (value >= TimeBar.maxValue)
			{
				OnBackClick();
			    return;
			}
			if (_currentSelectData == null) return;
			// The slider limit is recomputed each tick because the time left shrinks. For item 13
			// it is the currency cost of that time.
			if (_currentSelectData.ItemId == 13)
			{
			    _dragMaxCount = ModelView.CurrentData.Speedtype == SpeedType.Building ? PlayerModel.PlayerData.TimeExchangeToGold(ModelView.CurrentData.Speedtype, time - ClientSyncConsts.Building.BaseFreeTime) : 
                    PlayerModel.PlayerData.TimeExchangeToGold(ModelView.CurrentData.Speedtype, time);
			}
			else
			{
				var config = GdsManager.Instance.GetGds<GdsItem>().GetItemById(_currentSelectData.ItemId);
                // Percentage items are used one at a time. For the others, the IsFuture branch
                // rounds the needed count down and the other branch rounds it up: 1000 s with
                // Param3 300 gives 3 or 4.
                if (config.Param2 == 2)
                {
	                _dragMaxCount = 1;
                }
                else if (VersionBranch.IsFuture)
                {
	                //取整算法，向下取整
	                _dragMaxCount = Mathf.FloorToInt((float) time/(float) config.Param3);
                }
                else
                {
                    //取整算法，向上取整
					_dragMaxCount = Mathf.CeilToInt((float)time / (float)config.Param3);
                }
			}
            // Kept at 1 or more, even when no time is left or one item covers more than what
            // remains.
            if (_dragMaxCount <= 0)
            {
                _dragMaxCount = 1;
            }
			// Also capped by how many the player owns: 4 needed with 2 owned gives a maximum of 2.
			DragBar.maxValue = Mathf.Min(_dragMaxCount, _currentSelectData.Count);
            // While the currency panel is shown, the cost is recomputed every tick but written to
            // the label only outside the free state.
            if (GoldSpeedObj.activeSelf)
            {
                _GoldNum = ModelView.CurrentData.Speedtype == SpeedType.Building ? PlayerModel.PlayerData.TimeExchangeToGold(ModelView.CurrentData.Speedtype, time - ClientSyncConsts.Building.BaseFreeTime).ToString("n0") :
	                PlayerModel.PlayerData.TimeExchangeToGold(ModelView.CurrentData.Speedtype, time).ToString("n0");
                if(!_FreeState)
                {
                    SpeedGoldTxt.text = _GoldNum;
                }
                // The currency button is disabled while the cost is more than the player's gold,
                // and enabled again once it is affordable.
                if (int.Parse(_GoldNum.Replace(",", string.Empty)) > PlayerModel.PlayerData.Gold)
                {
                    GoldSpeedBtn.interactable = false;
                }
                else
                {
                    GoldSpeedBtn.interactable = true;
                }
            }
		}

		/// <summary>
		/// Makes pi the current item. Null hides the slider and the +/- buttons and disables Use.
		/// For percentage items the maximum is 1 and the slider's visibility is left as it was.
		/// </summary>
		void FillData(ProtoItem pi)
		{
			_currentSelectData = pi;
			if (_currentSelectData == null)
			{
				DragBar.gameObject.SetActive(false);
				JianBtn.gameObject.SetActive(false);
				JiaBtn.gameObject.SetActive(false);
				UseBtn.interactable = false;
			}
			else
			{
				UseBtn.interactable = true;
				var data = GdsManager.Instance.GetGds<GdsItem>().GetItemById(pi.ItemId);
				DetailTxt.text = LangUtil.GetString(data.Descript);
				if (data.Param2 == 2)
				{
					_dragMaxCount = 1;
				}
				else
				{
					DragBar.gameObject.SetActive(true);
					JianBtn.gameObject.SetActive(true);
					JiaBtn.gameObject.SetActive(true);
					// Maximum amount from the seconds left, using the same currency and rounding
					// rules as SecondEvent.
					int time = ModelView.CurrentData.EndTime - (int) (Utility.GetServerTime()/1000);
					if (_currentSelectData.ItemId == 13)
					{
                        _dragMaxCount = ModelView.CurrentData.Speedtype == SpeedType.Building ? PlayerModel.PlayerData.TimeExchangeToGold(ModelView.CurrentData.Speedtype, time - ClientSyncConsts.Building.BaseFreeTime) :
                            PlayerModel.PlayerData.TimeExchangeToGold(ModelView.CurrentData.Speedtype, time);
					}
					else
					{
                        if (VersionBranch.IsFuture)
                        {
	                        //取整算法，向下取整
	                        _dragMaxCount = Mathf.FloorToInt((float) time/(float) data.Param3);
                        }
                        else
                        {
                            //取整算法，向上取整
                            _dragMaxCount = Mathf.CeilToInt((float) time/(float) data.Param3);
                        }
                    }
				}
                if (_dragMaxCount <= 0)
                {
                    _dragMaxCount = 1;
                }
				DragBar.maxValue = _dragMaxCount;
				// The slider starts at its maximum, and OnDragDrag is called explicitly because
				// Slider raises onValueChanged only when the value changes.
				DragBar.value = _dragMaxCount;
				OnDragDrag(DragBar.value);
			}
		}

        /// <summary>
        /// Shows what the chosen amount gives: "percent% n times" for percentage items, otherwise
        /// Param3 × amount as a time (300 × 4 gives 1200 s). It also shows the amount with
        /// separators.
        /// </summary>
        void OnDragDrag(float arg0)
		{
			var data = GdsManager.Instance.GetGds<GdsItem>().GetItemById(_currentSelectData.ItemId);
            if (data.Param2 == 2)
            {
                SpeedTimeTxt.text = data.Param3 + "% " + arg0 + " times";
            }
            else
            {
                int time = data.Param3 * (int) arg0;
                SpeedTimeTxt.text = Utility.FormatTimeFromSeconds(time);   
            }
            int count = (int) arg0;
            useItemCountTxt.text = count.ToString("n0");
		}

		#endregion
	}
}
