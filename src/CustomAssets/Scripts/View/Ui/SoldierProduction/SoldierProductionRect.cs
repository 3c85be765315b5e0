/*
 * Panel for training one unit type in a building: it shows the unit's name and power, one row per
 * resource cost plus a population row, and a slider that picks how many to train. SetData with a
 * building must come before SetData with a unit id, which rebuilds the rows and puts the slider at
 * its maximum. Each slider change pushes the count to every row and redraws the gold, count and
 * time texts. Train sends a normal request; train-now asks for gold confirmation first, and both
 * paths check missing gold and population before calling the network request.
 */
using System;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.NetManager;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.ModelView.Building;
using Assets.CustomAssets.Scripts.ModelView.Ui.NormalRemindPopModelView;
using Assets.CustomAssets.Scripts.View.UiManager;
using CustomAssets.Scripts.View.Ui.BuildingListView;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.Tip;
using Com.Albetro.Cod.Protocol;
using Assets.CustomAssets.Scripts.Foundation.UI;

using UFramework;

using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.SoldierProduction {
    public class SoldierProductionRect : MonoBehaviour {

        [SerializeField]
        protected Text LevelTxt;

        [SerializeField]
        protected Text NameTxt;

        [SerializeField]
        protected Text BattleCount;

        [SerializeField]
        protected Text BarCount;

        /// <summary>
        /// Count slider; SetData sets its range to 1..maxcount.
        /// </summary>
        [SerializeField]
        protected Slider Bar;

        [SerializeField]
        protected Button AddBtn;

        [SerializeField]
        protected Button JianBtn;

        [SerializeField]
        protected ScrollRect Scroll;

        [SerializeField]
        protected ResRect Item;

        /// <summary>
        /// 训练btn
        /// </summary>
        [SerializeField]
        protected Button TrainBtn;


        /// <summary>
        /// 立即训练btn
        /// </summary>
        [SerializeField]
        protected Button TrainNowBtn;

        [SerializeField]
        protected Text TrainTimeTxt;

        [SerializeField]
        protected Text TrainNowGoldTxt;

        [SerializeField]
        protected GameObject LockObj;

        [SerializeField]
        protected GameObject OpenObj;

        [Tooltip("解锁条件提示")]
        [SerializeField]
        protected Text TxtLockTip;

        private BuildingBaseModelView _bbmv;
        /// <summary>
        /// Unit data from the game data table; null when the id is not found.
        /// </summary>
        private ArmsData _ad;
        /// <summary>
        /// Rows created in SetData, destroyed and cleared on the next SetData call.
        /// </summary>
        private readonly List<ResRect> _res = new List<ResRect>();

        private void Start () {
            AddBtn.onClick.AddListener(OnAddClick);
            JianBtn.onClick.AddListener(OnJianClick);
            TrainBtn.onClick.AddListener(OnTrainClick);
            TrainNowBtn.onClick.AddListener(OnTrainNowClick);
            Bar.onValueChanged.AddListener(OnDragChange);
            // Returns at once while no building is set.
            UpdateBtns(null);
        }

        private void OnEnable () {
            // UpdateBtns takes an ArmyQueue so it can be attached to these events directly; the
            // argument is not used.
            EventHelper.ArmyQueueAddedAction += UpdateBtns;
            EventHelper.ArmyQueueStatusChangedAction += UpdateBtns;
            EventHelper.ArmyQueueFinishedAction += UpdateBtns;
            EventHelper.ArmyQueueCanceledAction += ArmyQueueCancelAction;
            EventHelper.InitArmyQueueListAction += InitArmyQueueListAction;
        }

        private void OnDisable () {
            EventHelper.ArmyQueueAddedAction -= UpdateBtns;
            EventHelper.ArmyQueueStatusChangedAction -= UpdateBtns;
            EventHelper.ArmyQueueFinishedAction -= UpdateBtns;
            EventHelper.ArmyQueueCanceledAction -= ArmyQueueCancelAction;
            EventHelper.InitArmyQueueListAction -= InitArmyQueueListAction;
        }

        void InitArmyQueueListAction (Dictionary<long, ArmyQueue> obj) {
            UpdateBtns(null);
        }

        void ArmyQueueCancelAction () {
            UpdateBtns(null);
        }

        private void UpdateBtns(ArmyQueue obj=null) {
            if (_bbmv == null){
                return;
            }
            int qCount = PlayerModel.PlayerData.GetCurTrainQueueCountFromBuildingUid (_bbmv.Id);
            // Train is enabled only with a unit loaded, train-now enabled (which SetData clears
            // for locked units) and fewer than 2 current training queues in this building.
            TrainBtn.interactable = _ad != null && TrainNowBtn.interactable && qCount < 2;
        }

        private void OnJianClick () {
            // Changing the value fires onValueChanged, so OnDragChange redraws the texts; the
            // slider keeps the value inside its range.
            Bar.value--;
        }

        private void OnAddClick () {
            Bar.value++;
        }

        private void OnDragChange (float arg0) {
            // The float is truncated, e.g. 3.7 gives a count of 3.
            int num = (int)(arg0);
            foreach (ResRect res in _res) {
                res.SetDrag(num);
            }
            TrainNowGoldTxt.text = ArmyManager.GetCostGold(PlayerModel.PlayerData, _ad.Id, num).ToString("n0");
            BarCount.text = num.ToString();
            // Example: a unit Time of 20 and a count of 5 show 100 seconds.
            TrainTimeTxt.text = Utility.FormatTimeFromSeconds(_ad.Time * num);
        }

        private void OnTrainNowClick () {

            int cost = ArmyManager.GetCostGold(PlayerModel.PlayerData, _ad.Id, (int)Bar.value);
            // No gold cost means no confirmation is needed, so the fast request goes straight to
            // Send.
            if (cost <= 0) {
                Send(true);
                return;
            }
            // The gold confirmation is shown only when population allows the chosen count.
            if (ArmyManager.CheckPopulation(PlayerModel.PlayerData, _ad.Id, (int)Bar.value)) {
                NormalRemindPopModelView.NormalRemindPopParam param = new NormalRemindPopModelView.NormalRemindPopParam() {
                    ContentText = LangUtil.GetString("UI_Warning_Text_Trainnow"),
                    ConfirmText = LangUtil.GetString("UI_Common_Confirm"),
                    ConfirmAction = Send,
                    Gold = cost
                };
                CODWindowManager.Instance.Open(UiViewEnum.NormalRemindPopView, param, WindowLayer.Popup, WindowAni.DefaultOpen);
            } else {
                ShowPopulationMsg();
            }
        }

        private void OnTrainClick () {
            Send(false);
        }

        /// <summary>
        /// Parameterless overload so it fits the popup's ConfirmAction; always sends a fast
        /// request.
        /// </summary>
        private void Send() {
            Send(true);
        }

        private void Send (bool isfast) {
            int goldlack = 0;
            // Only the out value is used here: the gold that would still be missing for this
            // count.
            ArmyManager.GetCostGold(PlayerModel.PlayerData, _ad.Id, (int)Bar.value, out goldlack);
            // When gold is missing, a purchase prompt is shown and the request is sent only from
            // its confirm callback.
            if (goldlack > 0) {
                MessageBoxUtils.ShowNeedGoldMessageBox(LangUtil.GetString("We Need More Resources!!! use " + goldlack + "gold ?"),
                    goldlack, PlayerModel.PlayerData.Gold, () => {
                    PlayerNetManager.RequestTrainArmy(_ad.Id, (int)Bar.value, _bbmv.Id, isfast);
                    // Rebuilding with the same id and max resets the rows and puts the slider back
                    // at its maximum after a request.
                    SetData(_ad.Id, (int)Bar.maxValue);
                }, null);
            } else if (ArmyManager.CheckPopulation(PlayerModel.PlayerData, _ad.Id, (int)Bar.value)) {
                PlayerNetManager.RequestTrainArmy(_ad.Id, (int)Bar.value, _bbmv.Id, isfast);
                SetData(_ad.Id, (int)Bar.maxValue);
            } else {
                ShowPopulationMsg();
            }
        }

        private void ShowPopulationMsg () {
            MessageBoxUtils.ShowMessageBox(LangUtil.GetString("UI_Message_Text_Costlow"), LangUtil.GetString("UI_Message_Title_Population_Lack"));
        }

        public void SetData (BuildingBaseModelView bb) {
            _bbmv = bb;
        }

        public void SetData (int id, int maxcount) {
            // Rows from the previous unit are removed before new ones are built.
            foreach (ResRect res in _res) {
                Destroy(res.gameObject);
            }
            _res.Clear();
            LevelTxt.text = string.Empty;
            _ad = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(id);
            if (_ad == null) {
                LockObj.SetActive(true);
                OpenObj.SetActive(false);
                TrainBtn.interactable = false;
                TrainNowBtn.interactable = false;
                BattleCount.text = "0";
                NameTxt.text = string.Empty;
            } else {
                NameTxt.text = LangUtil.GetString(_ad.Name);
                BattleCount.text = CommonUtils.Num_K(Double.Parse(_ad.Power.ToString()));
                int destBuildingType, destLevel;
                if (ArmyManager.CheckUnlock(PlayerModel.PlayerData, id, out destBuildingType, out destLevel)) {
                    TrainBtn.interactable = true;                  
                    TrainNowBtn.interactable = true;
                    LockObj.SetActive(false);
                    OpenObj.SetActive(true);
                    // ResourcesCost is read as entries split by '|', each holding a resource type
                    // number and an amount split by ';'.
                    string[] cost = _ad.ResourcesCost.Split('|');
                    foreach (string s in cost) {
                        string[] v = s.Split(';');
                        ResourceType type = (ResourceType)int.Parse(v[0]);
                        int restNum = int.Parse(v[1]);
                        ResRect resRect = Item.AddChildAsLastSibling(Scroll.content);
                        resRect.SetData(type);
                        resRect.SetData(restNum);
                        resRect.SetData(PlayerModel.PlayerData.GetAllResourceByResourceType(type));
                        _res.Add(resRect);
                    }
                    ResRect rect = Item.AddChildAsLastSibling(Scroll.content);
                    rect.SetData(ResourceType.Population);
                    rect.SetData(_ad.PopulationCost);
                    // Free population is the player's maximum minus the population already in use.
                    rect.SetData(PlayerModel.PlayerData.PopulationMax - PlayerModel.PlayerData.GetAllResourceByResourceType(ResourceType.Population));
                    _res.Add(rect);
                    Bar.minValue = 1f;
                    Bar.maxValue = maxcount;
                    Bar.value = maxcount;
                    // Called by hand because setting the value may not raise onValueChanged when
                    // it equals the old value, leaving the texts stale.
                    OnDragChange(maxcount);
                } else {
                    LockObj.SetActive(true);
                    OpenObj.SetActive(false);
                    TrainBtn.interactable = false;
                    TrainNowBtn.interactable = false;
                    if(TxtLockTip!=null){
                        TxtLockTip.text = LangUtil.GetString("UI_Train_Text_Requirement", LangUtil.GetString(PlayerModel.PlayerData.GetBuildingNameByTypeId(destBuildingType)), destLevel.ToString());
                    }
                }
            }
            // Runs last because UpdateBtns reads the train-now state set above.
            UpdateBtns(null);

        }

    }

}
