/*
 * Shows the upgrade panel for one building: the next level's resource costs, prerequisite
 * buildings, rewards and build time, or, while an upgrade runs, a countdown with gold and item
 * speed-up options. SetData stores the building view and builds the static rows once. Update then
 * re-checks the building every frame, swapping the condition and progress roots and refreshing the
 * countdown and the gold-to-finish label. Button listeners are attached in OnEnable and removed in
 * OnDisable. Every handler reads the stored building without a null check, so SetData must run
 * before any click. Upgrade and speed-up requests go out through PlayerNetManager, with costs and
 * checks taken from BuildingManager and the player data.
 */
using System;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.NetManager;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Model.Tip;
using Assets.CustomAssets.Scripts.ModelView.Building;
using Assets.CustomAssets.Scripts.View.Ui.BuildingListView;
using Assets.CustomAssets.Scripts.View.UiManager;
using Com.Albetro.Cod.Protocol;
using CustomAssets.Scripts.ModelView.Ui.BackPack;
using CustomAssets.Scripts.View.Ui.BuildingListView;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.BuildingListView
{
    public class BuildingDetailUpgradeBox : MonoBehaviour
    {
        public static Action<BuildingBaseModelView> JumpAction;
        [SerializeField] protected Transform ResourceConditionParent;
        [SerializeField] protected ScrollRect RewardScroll;
        [SerializeField] protected UpgradeBoxResourceRect ResourceRect;
        [SerializeField] protected UpgradeBoxRewardRect RewardRect;
        [SerializeField] protected Button BuildBtn;
        [SerializeField] protected Text BuildTimeTxt;
        [SerializeField] protected Button BuildNowBtn;
        [SerializeField] protected Text BuildNowGoldTxt;

        [SerializeField] protected Transform FrontBuildingParent;

        [SerializeField] protected BuildingUpgradeFrontBuildingItemModelView BuildingUpgradeFrontBuildingItemPrefab;

        [SerializeField]
        protected GameObject BuildingContiditionRoot;

        [SerializeField]
        protected GameObject BuildingLevelUpRoot;

        [SerializeField]
        protected Text CurrentLevelText;

        [SerializeField]
        protected Text NextLevelText;

        [SerializeField]
        protected Slider BuildingLevelUpTimeSlider;

        [SerializeField]
        protected Text LevelUpNumText;

        [SerializeField]
        protected GameObject BuildingSpeedUpRoot;

        [SerializeField]
        protected GameObject BuildingUpgradeGoldRoot;
        [SerializeField]
        protected Text BuildingUpgradeGoldNumText;
        [SerializeField]
        protected Button BuildingUpgradeGoldButton;
        [SerializeField]
        protected Button BuildingSpeedUpButton;

        [SerializeField] protected BuildingQueueFullItemModelView BuildingQueueFullItemPrefab;
        [SerializeField] protected Transform BuildingQueueFullParent;
        
        /// <summary>
        /// Building currently shown. It is null until SetData runs, and both per-frame refresh
        /// methods return early while it is null.
        /// </summary>
        private BuildingBaseModelView _bbmv = null;


        private static Action bda;
        
        
        
        public BuildingDetailUpgradeBox()
        {
            
        }
        
        /// <summary>
        /// Set by OnBuildClick from the build-queue check on each click; it decides between
        /// starting a normal upgrade and offering to finish the current one.
        /// </summary>
        private bool queueEnough = true;

        /// <summary>
        /// The target level is Level + 1 throughout. For example, a level 4 building is priced and
        /// checked against its level 5 row.
        /// </summary>
        public void SetData(BuildingBaseModelView bbmv)
        {
            _bbmv = bbmv;

            UpBtns();
            
            // While idle, the condition root and both build buttons show; while upgrading, the
            // progress, speed-up and gold roots show instead. Update keeps only the condition and
            // progress roots in step afterwards.
            BuildingContiditionRoot.SetActive(!_bbmv.IsUpgrading);
            BuildingLevelUpRoot.SetActive(_bbmv.IsUpgrading);
            BuildingSpeedUpRoot.SetActive(_bbmv.IsUpgrading);
            BuildingUpgradeGoldRoot.SetActive(_bbmv.IsUpgrading);
            BuildBtn.gameObject.SetActive(!_bbmv.IsUpgrading);
            BuildNowBtn.gameObject.SetActive(!_bbmv.IsUpgrading);

            // At max level there is no next-level row. UpdateConditions(null) returns before
            // clearing, so earlier condition rows stay in place, while UpRewards(null) removes the
            // reward rows.
            if (_bbmv.Level >= _bbmv.GdsBuildingBasic.MaxLevel)
            {
                UpdateConditions(null);
                UpRewards(null);
                BuildTimeTxt.text = "00:00";
                BuildNowGoldTxt.text = "0";
            }
            else
            {
                var gdsGroup = GdsManager.Instance.GetGds<GdsBuildingLevel>();
                // The lookup uses the building type id and the target level, not the current one.
                var bl = gdsGroup.GetItemById(_bbmv.GdsBuildingBasic.TypeId, _bbmv.Level + 1);
                UpdateConditions(bl);
                UpRewards(bl);

                // The instant-build price is the gold for missing resources plus the gold for
                // skipping the build time. For example, 120 + 30 gives 150, and "n0" formats it
                // with group separators, so 1500 shows as 1,500 in cultures that use commas.
                var gold = BuildingManager.GetResourceNeedGold(PlayerModel.PlayerData, _bbmv.BuildingTypeId, _bbmv.Level + 1);
                gold += BuildingManager.GetTimeNeedGold(PlayerModel.PlayerData, _bbmv.BuildingTypeId, _bbmv.Level + 1);
                
                BuildTimeTxt.text = Utility.FormatTimeFromSeconds(bl.BuildTime);

                // A total of zero or less is shown as Free instead of a number.
                if (gold <= 0)
                {
                    BuildNowGoldTxt.text = "Free";
                }
                else
                {
                    BuildNowGoldTxt.text = gold.ToString("n0");
                }
            }
        }





        /// <summary>
        /// Pairing AddListener here with RemoveListener in OnDisable keeps handlers from stacking
        /// when the panel is enabled more than once.
        /// </summary>
        protected void OnEnable()
        {
            BuildBtn.onClick.AddListener(OnBuildClick);
            BuildNowBtn.onClick.AddListener(OnBuildNowClick);
            BuildingUpgradeGoldButton.onClick.AddListener(OnBuildingUpgradeGoldButton);
            BuildingSpeedUpButton.onClick.AddListener(OnBuildingSpeedUpButton);
        }

        protected void OnDisable()
        {
            BuildBtn.onClick.RemoveListener(OnBuildClick);
            BuildNowBtn.onClick.RemoveListener(OnBuildNowClick);
            BuildingUpgradeGoldButton.onClick.RemoveListener(OnBuildingUpgradeGoldButton);
            BuildingSpeedUpButton.onClick.RemoveListener(OnBuildingSpeedUpButton);
        }

        /// <summary>
        /// Runs every frame so the countdown, progress bar and gold price follow server time
        /// without another SetData call.
        /// </summary>
        protected void Update()
        {
            SetBuildingLevelUpRoot();
            RefreshBuildingUpgradeGoldNumText();
        }

        /// <summary>
        /// Recomputes the same resource-plus-time gold sum as SetData at click time, so resources
        /// gained since the panel opened are counted. A free build goes straight to BuildNowSure;
        /// otherwise the player confirms the amount first.
        /// </summary>
        private void OnBuildNowClick()
        {
            var gold = BuildingManager.GetResourceNeedGold(PlayerModel.PlayerData, _bbmv.BuildingTypeId, _bbmv.Level + 1);
            gold += BuildingManager.GetTimeNeedGold(PlayerModel.PlayerData, _bbmv.BuildingTypeId, _bbmv.Level + 1);
            if (gold <= 0)
            {
                BuildNowSure();
            }
            else
            {
                MessageBoxManager.Show(new MessageBoxInfo
                {
                    Contents = LangUtil.GetString("Use the gold "+gold+" to complete the construction?"),
                    ConfirmText = LangUtil.GetString("UI_Common_Confirm"),
                    ConfirnAction = BuildNowSure
                });
            }
        }

        /// <summary>
        /// Checks gold once more before sending the upgrade with the instant flag set to true. If
        /// gold is short, a notice appears whose confirm action does nothing.
        /// </summary>
        private void BuildNowSure()
        {
            if (BuildingManager.CheckGoldEnough(PlayerModel.PlayerData, _bbmv.BuildingTypeId, _bbmv.Level + 1))
            {
                PlayerNetManager.NotifyBuildingUpgrade(_bbmv.Id, true);
            }
            else
            {
                MessageBoxManager.Show(new MessageBoxInfo
                {
                    Contents = LangUtil.GetString("We Need More Gold!!!"),
                    ConfirmText = LangUtil.GetString("UI_Common_Confirm"),
                    ConfirnAction = Empty
                });
            }
        }


        /// <summary>
        /// With a free queue slot, this starts a normal, timed upgrade. With the queue full, it
        /// offers to finish the upgrade instantly by routing the confirm to OnBuildNowClick.
        /// </summary>
        private void OnBuildClick()
        {
            if (!BuildingManager.CheckBuildingQueueCountVaild(PlayerModel.PlayerData))
            {
                queueEnough = false;
            }
            else
            {
                queueEnough = true;
            }

            if (queueEnough)
            {
                // Only the resource shortfall is priced here, because a normal upgrade still waits
                // out its build time.
                var goldSelf = BuildingManager.GetResourceNeedGold(PlayerModel.PlayerData, _bbmv.BuildingTypeId, _bbmv.Level + 1);
                if (goldSelf > 0)
                {
                    var needGold = goldSelf;
                    // The callback is the same start, close and select sequence as the free branch
                    // below. It runs only when the player confirms the gold box, which receives
                    // both the cost and the player's current gold.
                    MessageBoxUtils.ShowNeedGoldMessageBox(LangUtil.GetString("We Need More Resources!!! use " + goldSelf + "gold ?"), needGold, PlayerModel.PlayerData.Gold, () =>
                    {
                        PlayerNetManager.NotifyBuildingUpgrade(_bbmv.Id, false);
                        // The detail window closes after the request is sent, and the building is
                        // then selected in the city view.
                        CODWindowManager.Instance.CloseWindow(UiViewEnum.BuildingDetailView);
                        _bbmv.SetSelect(true);
                    }, null);   
                }
                else
                {
                    PlayerNetManager.NotifyBuildingUpgrade(_bbmv.Id, false);
                    CODWindowManager.Instance.CloseWindow(UiViewEnum.BuildingDetailView);
                    _bbmv.SetSelect(true);
                }
            }
            else
            {
                MessageBoxManager.Show(new MessageBoxInfo
                {
                    Contents = LangUtil.GetString("Complete current building now?"),
                    ConfirmText = LangUtil.GetString("UI_Common_Confirm"),
                    CancelText = LangUtil.GetString("UI_Common_Cancel"),
                    ConfirnAction = OnBuildNowClick,
                    CancelAction = MessageBoxManager.BoxHide
                });
            }
        }
        


        /// <summary>
        /// The build buttons are enabled only if the building is not upgrading, is below max level,
        /// has its prerequisite buildings and has the items it needs. The first failing check
        /// decides, so a level 10 building with max 10 is disabled without querying prerequisites.
        /// </summary>
        private void UpBtns()
        {
            var result = true;
            if (_bbmv.IsUpgrading)
            {
                result = false;
            }
            else if (_bbmv.Level >= _bbmv.GdsBuildingBasic.MaxLevel)
            {
                result = false;
            }
            else if (!BuildingManager.CheckFrontBuilding(PlayerModel.PlayerData, _bbmv.BuildingTypeId, _bbmv.Level + 1))
            {
                result = false;
            }
            else if (!BuildingManager.CheckItemEnough(PlayerModel.PlayerData, _bbmv.BuildingTypeId, _bbmv.Level + 1))
            {
                result = false;
            }

            // This can only lower the flag. OnBuildClick recomputes it from the queue on every
            // click.
            if (!BuildingManager.CheckBuildingQueueCountVaild(PlayerModel.PlayerData))
            {
                queueEnough = false;
            }

            // Both buttons share the same rule, so instant build is blocked by the same
            // prerequisites as a normal build.
            BuildBtn.interactable = result;
            BuildNowBtn.interactable = result;
        }

        /// <summary>
        /// A null level returns before any list is cleared. For a real level, it rebuilds the
        /// queue-full list, the resource rows and the prerequisite rows, in that order.
        /// </summary>
        private void UpdateConditions(BuildingLevel buildingLevel)
        {
            if (buildingLevel == null)
            {
                return;
            }

            RefreshQueueFullBuildings();
            RefreshResourceConditions(buildingLevel);
            RefreshFrontBuildings(buildingLevel);
        }

        /// <summary>
        /// Each list holds the instances spawned by the last refresh, so the next refresh can
        /// destroy them before adding new ones.
        /// </summary>
        private readonly List<UpgradeBoxResourceRect> _conditionlist = new List<UpgradeBoxResourceRect>();
        private readonly List<UpgradeBoxRewardRect> _rewardlist = new List<UpgradeBoxRewardRect>();

        private readonly List<BuildingUpgradeFrontBuildingItemModelView> _buildingUpgradeFrontBuildingItemList =
            new List<BuildingUpgradeFrontBuildingItemModelView>();

        private readonly List<BuildingQueueFullItemModelView> _buildingQueueFullItemModelViewList =
            new List<BuildingQueueFullItemModelView>();

        /// <summary>
        /// When the build queue is full, lists every building that is currently upgrading so the
        /// player can see what occupies the queue. An entry whose building view cannot be found by
        /// its uid is skipped.
        /// </summary>
        private void RefreshQueueFullBuildings()
        {
            foreach (var modelView in _buildingQueueFullItemModelViewList)
            {
                Destroy(modelView.gameObject);
            }
            
            _buildingQueueFullItemModelViewList.Clear();

            if (!BuildingManager.CheckBuildingQueueCountVaild(PlayerModel.PlayerData))
            {
                BuildingQueueFullParent.gameObject.SetActive(true);
                
                foreach (var kv in PlayerModel.PlayerData.BuildingDic)
                {
                    if (kv.Value.IsUpgrade)
                    {
                        var bbmv = CityModelView.GetBuildingBaseModelViewByUId(kv.Key);

                        if (bbmv != null)
                        {
                            var item = Utility.AddChildAsLastSibling(BuildingQueueFullItemPrefab, BuildingQueueFullParent, null);
                            
                            item.SetData(bbmv);
                            
                            _buildingQueueFullItemModelViewList.Add(item);
                        }
                    }
                }
            }
            else
            {
                BuildingQueueFullParent.gameObject.SetActive(false);
            }
        }
        
        /// <summary>
        /// FrontBuildingIds holds '|'-separated entries of the form "typeId;level". For example,
        /// "1001;5|1002;3" spawns two rows, one requiring type 1001 at level 5 and one requiring
        /// type 1002 at level 3. int.Parse throws if an entry is malformed.
        /// </summary>
        private void RefreshFrontBuildings(BuildingLevel buildingLevel)
        {
            foreach (var modelView in _buildingUpgradeFrontBuildingItemList)
            {
                Destroy(modelView.gameObject);
            }
            
            _buildingUpgradeFrontBuildingItemList.Clear();

            if (string.IsNullOrEmpty(buildingLevel.FrontBuildingIds))
            {
                return;
            }

            var statusStrs = buildingLevel.FrontBuildingIds.Split('|');
            foreach (var statusStr in statusStrs)
            {
                var ss = statusStr.Split(';');
                var bid = int.Parse(ss[0]);
                var blevel = int.Parse(ss[1]);
                
                var item = Utility.AddChildAsLastSibling(BuildingUpgradeFrontBuildingItemPrefab, FrontBuildingParent, null);
                // Each row gets the shown building along with the required type and level.
                item.SetData(_bbmv, bid, blevel);
                _buildingUpgradeFrontBuildingItemList.Add(item);
            }
        }
        
        
        
        /// <summary>
        /// ResourceCost uses the same "type;amount" entries, with the type parsed as a ResourceType
        /// value. Entries with amount 0 are skipped, so "1;500|2;0" produces one row.
        /// </summary>
        private void RefreshResourceConditions(BuildingLevel buildingLevel)
        {
            foreach (var modelView in _conditionlist)
            {
                Destroy(modelView.gameObject);
            }

            _conditionlist.Clear();
            
            if (string.IsNullOrEmpty(buildingLevel.ResourceCost))
            {
                return;
            }

            var statusStrs = buildingLevel.ResourceCost.Split('|');
            foreach (var statusStr in statusStrs)
            {
                var ss = statusStr.Split(';');
                var status = (ResourceType)int.Parse(ss[0]);
                var costValue = int.Parse(ss[1]);
                if (costValue == 0)
                {
                    continue;
                }

                var resourceRect = Instantiate(ResourceRect, ResourceConditionParent);
                resourceRect.SetResourceType(status);
                resourceRect.SetResourceValue(costValue);
                // The player's total of that resource is cast to int so the row can compare what
                // is held with what is required.
                resourceRect.SetResourceCurrent((int) PlayerModel.PlayerData.GetAllResourceByResourceType(status));
                _conditionlist.Add(resourceRect);
            }
        }

        /// <summary>
        /// Creates two fixed reward rows from the target level: lord experience and prosperity. A
        /// null level leaves the scroll empty.
        /// </summary>
        private void UpRewards(BuildingLevel bl)
        {
            foreach (var modelView in _rewardlist)
            {
                Destroy(modelView.gameObject);
            }

            _rewardlist.Clear();

            if (bl == null)
            {
                return;
            }

            UpgradeBoxRewardRect rewardRect;
            rewardRect = Instantiate(RewardRect, RewardScroll.content);
            rewardRect.SetName(LangUtil.GetString("UI_Common_Lordexp"));
            rewardRect.SetNum(bl.RewardExp);
            rewardRect.SetIcon("icon_hero_exp");
            _rewardlist.Add(rewardRect);

            rewardRect = Instantiate(RewardRect, RewardScroll.content);
            rewardRect.SetName(LangUtil.GetString("UI_Common_Prosperity"));
            rewardRect.SetNum(bl.Prosperity);
            rewardRect.SetIcon("icon_ativity");
            _rewardlist.Add(rewardRect);
        }

        /// <summary>
        /// Serves as the confirm action for notice boxes that only need dismissing.
        /// </summary>
        private void Empty()
        {
        }

        
        //设置建筑升级界面相关
        private void SetBuildingLevelUpRoot()
        {
            if (_bbmv == null)
            {
                return;
            }

            // An idle building shows the conditions and hides the progress view.
            if (!_bbmv.IsUpgrading)
            {
                BuildingContiditionRoot.SetActive(true);
                BuildingLevelUpRoot.SetActive(false);
                
                return;
            }
   
            BuildingContiditionRoot.SetActive(false);
            BuildingLevelUpRoot.SetActive(true);
            
            CurrentLevelText.text = "Lv." + _bbmv.Level;
            NextLevelText.text = "Lv." + (_bbmv.Level + 1);
            // Times are treated as milliseconds and rounded up to whole seconds, so 1500 ms left
            // shows as 2 seconds.
            var time = (int)Mathf.Ceil((_bbmv.EndTime - Utility.GetServerTime() ) / 1000f);

            
            // Once the countdown reaches zero, the condition view returns even if the building
            // still reports that it is upgrading.
            if (time <= 0)
            {
                BuildingContiditionRoot.SetActive(true);
                BuildingLevelUpRoot.SetActive(false);
            }
            else
            {
                LevelUpNumText.text = Utility.FormatTimeFromSeconds(time);             
                // Progress is 1 minus remaining seconds divided by total seconds. For example, a
                // total of 600000 ms becomes 600 s, and 150 s left gives 0.75. The total is
                // divided by 1000 as an integer before the float conversion.
                BuildingLevelUpTimeSlider.value = 1 - time / (float) ((_bbmv.EndTime - _bbmv.StartTime) / 1000);
            }
        }

        //点击立即建造按钮
        private void OnBuildingUpgradeGoldButton()
        {
            // If the remaining seconds fit within the base free time, a free speed-up is sent.
            // Otherwise only the part beyond it is priced: with 400 s left and a free time of 300,
            // the player pays for 100 s.
            var time = (int)(_bbmv.EndTime - Utility.GetServerTime()) / 1000;
            var maxSpeedUpTime = ClientSyncConsts.Building.BaseFreeTime;

            if (time <= maxSpeedUpTime)
            {
                PlayerNetManager.NotifyBuildingSpeedUp(_bbmv.Id, NotifyBuildingSpeedup.Types.SpeedupCostType.TypeFree, 0, 0);
            }
            else
            {
                var cudgets = PlayerModel.PlayerData.TimeExchangeToGold(SpeedType.Building, time - maxSpeedUpTime);
                // Gold is compared with the computed price before the request is sent with the
                // recharge-currency cost type. The request itself carries no amount, only zeros.
                if (PlayerModel.PlayerData.Gold < cudgets)
                {
                    MessageBoxManager.Show(new MessageBoxInfo
                    {
                        Contents = LangUtil.GetString("金币不足"),
                        ConfirmText = LangUtil.GetString("UI_Common_Confirm"),
                        ConfirnAction = Empty
                    });
                }
                else
                {
                    PlayerNetManager.NotifyBuildingSpeedUp(_bbmv.Id, NotifyBuildingSpeedup.Types.SpeedupCostType.TypeRechargecurrency, 0, 0);
                }
            }
        }

        //打开道具界面
        private void OnBuildingSpeedUpButton()
        {
            // Packs the building id and its start, end and total times, converted to seconds, into
            // the model the speed-up item window expects.
            var billModel = new ItemSpeedOpen();
   

            billModel.Id = _bbmv.Id;
            billModel.Sender = SpeedUpSender.Building;
            billModel.Speedtype = SpeedType.Building;
            billModel.EndTime = (int) (_bbmv.EndTime / 1000);
            billModel.StartTime = (int) (_bbmv.StartTime / 1000);
            billModel.TotalTime = (int) (_bbmv.TotalTime / 1000);

            //判断时间是否小于mintime
            var time = (int)(_bbmv.EndTime / 1000) - (int)(Utility.GetServerTime() / 1000);
            var maxSpeedUpTime = ClientSyncConsts.Building.BaseFreeTime;

            // This check is a strict less-than, while the gold button uses less-than-or-equal. At
            // exactly the base free time, this button opens the item window instead of sending a
            // free speed-up.
            if (time < maxSpeedUpTime)
            {
                var type = NotifyBuildingSpeedup.Types.SpeedupCostType.TypeFree;
                PlayerNetManager.NotifyBuildingSpeedUp(_bbmv.Id, type, 0, 0);
                return;
            }
            else
            {
                var lis = new List<ItemSpeedOpen>();
                lis.Add(billModel);
                // The window is opened with a one-entry list holding this building's model.
                CODWindowManager.Instance.Open(UiViewEnum.ItemSpeedUpView, lis, WindowLayer.Popup, WindowAni.DefaultOpen);
            }
        }
        /// <summary>
        /// Recomputes each frame the gold needed to finish the upgrade, using the same formula as
        /// the gold button so the label matches what a click would check. The label is hidden
        /// within the free window, where finishing costs nothing.
        /// </summary>
        private void RefreshBuildingUpgradeGoldNumText()
        {
            if (_bbmv == null)
            {
                return;
            }
            var time = (int)(_bbmv.EndTime - Utility.GetServerTime()) / 1000;
            int maxSpeedUpTime = ClientSyncConsts.Building.BaseFreeTime;


            if (time <= maxSpeedUpTime)
            {
                BuildingUpgradeGoldNumText.gameObject.SetActive(false);
            }
            else
            {
                BuildingUpgradeGoldNumText.gameObject.SetActive(true);
                BuildingUpgradeGoldNumText.text = PlayerModel.PlayerData.TimeExchangeToGold(SpeedType.Building, time - maxSpeedUpTime).ToString("n0");
            }
          
        }




    }

}
