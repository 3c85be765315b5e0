/*
 * Drives the home resource bar: it shows energy, four city resources with fill bars, population, a
 * troop total, gold and premium currency from PlayerModel.PlayerData, and it opens purchase
 * windows from three optional buttons. Refresh runs on ResourceUpdate and ArmyDataUpdateAction,
 * and when player data is not ready it waits in a coroutine and runs again. Each Last* property
 * setter compares a new value with the last one seen and, on change, spawns a floating increment
 * text under the matching label. DelayProcessPlayerDataCoroutine seeds those last values from
 * player data through the backing fields, so seeding itself spawns nothing. Button actions go
 * through SecondEvent, which lets only one delayed action wait at a time, and spawned increment
 * texts are tracked and destroyed on disable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.Res;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Model.Tip;
using Assets.CustomAssets.Scripts.ModelView.Ui.Home;
using Assets.CustomAssets.Scripts.View.UiManager;
using Com.Albetro.Cod.Protocol;
using UFramework;
using UnityEngine;
using UnityEngine.UI;
using WindowAni = Assets.CustomAssets.Scripts.Foundation.UI.WindowAni;
using VersionBranch = CustomAssets.Scripts.Foundation.VersionBranch.VersionBranch;

namespace Assets.CustomAssets.Scripts.View.Ui.Home
{
    /// <summary>
    /// 内城资源数据显示
    /// </summary>
    public class ResourceUiView : Window<ResourceUiModelView>
    {
        #region 序列化

        [SerializeField] protected Text PowerTxt;
        
        [SerializeField] protected Text EnergyTxt;

        [SerializeField] protected Text EnergyMaxTxt;

        [SerializeField] protected Text CanTxt;

        [SerializeField] protected Text SteelTxt;

        [SerializeField] protected Text OilTxt;

        [SerializeField] protected Text XituTxt;

        [SerializeField] protected Text PopulationTxt;

        [SerializeField] protected Text PopulationMaxTxt;

        [SerializeField] protected Text CrashTxt;

        [SerializeField] protected Text DiamondTxt;

        [SerializeField] protected Text TotalArmyNumValueText;

        [SerializeField] protected Slider CanBar;

        [SerializeField] protected Slider SteelBar;

        [SerializeField] protected Slider OilBar;

        [SerializeField] protected Slider XituBar;

        [SerializeField] protected Button BuyStrengthButton;

        [SerializeField] protected Button BuyResourceButton;

        [SerializeField] protected Button BuyDiamondButton;

        [SerializeField] protected Animator CanAni;
        [SerializeField] protected Animator SteelAni;
        [SerializeField] protected Animator OilAni;
        [SerializeField] protected Animator XituAni;
        /// <summary>
        /// This is the number of seconds SecondEvent waits before running a button action. A click
        /// made during that wait is dropped, so it is also the minimum gap between two actions.
        /// </summary>
        [SerializeField] protected float Delaytime = 0.5f;

        #endregion

        #region 属性

        private long _lastCanValue;
        /// <summary>
        /// Setting a value that differs from the stored one spawns an increment text under CanTxt
        /// with the old and new amounts and then stores it; an equal value does nothing. The steel,
        /// oil, Tombarthite and population properties below follow the same pattern with their own
        /// labels.
        /// </summary>
        public long LastCanValue
        {
            get { return _lastCanValue; }
            set
            {
                if (_lastCanValue == value)
                    return;
                SetInnerCityResourceTextView(_lastCanValue, value, CanTxt.transform, InnerCityResourceTextViewName);
                _lastCanValue = value;
            }
        }
        private long _lastSteelValue;
        public long LastSteelValue
        {
            get { return _lastSteelValue; }
            set
            {
                if (_lastSteelValue == value)
                    return;
                SetInnerCityResourceTextView(_lastSteelValue, value, SteelTxt.transform, InnerCityResourceTextViewName);
                _lastSteelValue = value;
            }
        }
        private long _lastOilValue;
        public long LastOilValue
        {
            get { return _lastOilValue; }
            set
            {
                if (_lastOilValue == value)
                    return;
                SetInnerCityResourceTextView(_lastOilValue, value, OilTxt.transform, InnerCityResourceTextViewName);
                _lastOilValue = value;
            }
        }
        private long _lastTombarthiteValue;
        public long LastTombarthiteValue
        {
            get { return _lastTombarthiteValue; }
            set
            {
                if (_lastTombarthiteValue == value)
                    return;
                SetInnerCityResourceTextView(_lastTombarthiteValue, value, XituTxt.transform, InnerCityResourceTextViewName);
                _lastTombarthiteValue = value;
            }
        }
        private long _lastPopulationValue;
        public long LastPopulationValue
        {
            get { return _lastPopulationValue; }
            set
            {
                if (_lastPopulationValue == value)
                    return;
                SetInnerCityResourceTextView(_lastPopulationValue, value, PopulationTxt.transform, InnerCityResourceTextViewName);
                _lastPopulationValue = value;
            }
        }

        private long _lastTotalArmyNumValue;
        public long LastTotalArmyNumValue
        {
            get { return _lastTotalArmyNumValue; }
            set
            {
                if (_lastTotalArmyNumValue == value)
                    return;
                // Unlike the resource properties, the troop total spawns text only on an increase.
                // A drop, for example from 500 to 450, just updates the stored value with no text.
                if (value > _lastTotalArmyNumValue)
                {
                    SetInnerCityResourceTextView(_lastTotalArmyNumValue, value, TotalArmyNumValueText.transform, InnerCityResourceTextViewName);   
                
                }
                _lastTotalArmyNumValue = value;
            }
        }

        /// <summary>
        /// This holds the kind of the most recent resource push, stored by ResourceUpdate before it
        /// refreshes. SetInnerCityResourceTextView reads it to suppress texts for BuildingRec
        /// pushes, and since nothing resets it, suppression lasts until a push of another kind
        /// arrives.
        /// </summary>
        private PushResourceType _pushResourceType;
        #endregion

        /// <summary>
        /// This asset name is resolved through FileUtil.GetFileFullPath to load the floating
        /// increment-text prefab.
        /// </summary>
        private const string InnerCityResourceTextViewName = "InnerCityResourceTextView";

        /// <summary>
        /// Every spawned increment text is kept here so OnDisable can destroy the ones still alive.
        /// Entries destroyed elsewhere compare equal to null and are skipped.
        /// </summary>
        private List<GameObject> _tempInnerInnerCityResourceTextViewList = new List<GameObject>();
        /// <summary>
        /// The buttons are optional, so each listener is added only when its reference is set, and
        /// OnDisable mirrors the same checks. Because the seeding coroutine starts here, the last
        /// values are re-seeded from current data on every enable.
        /// </summary>
        protected void OnEnable()
        {
            if (BuyStrengthButton != null)
            {
                BuyStrengthButton.onClick.AddListener(OnBuyStrengthButtonClick);
            }

            if (BuyResourceButton != null)
            {
                BuyResourceButton.onClick.AddListener(OnBuyResourcesClick);
            }

            if (BuyDiamondButton != null)
            {
                BuyDiamondButton.onClick.AddListener(OnBuyDiamondButtonClick);
            }
            EventHelper.BuildingResourceRecFullAction += ResourceFull;
            EventHelper.ResourceUpdate += ResourceUpdate;

            //播放增量值
            EventHelper.ArmyDataUpdateAction += ArmyDataUpdate;
            // This wait can overlap with a Refresh retry coroutine; both resume once data is
            // ready.
            StartCoroutine(DelayProcessPlayerDataCoroutine());
            
        }
        /// <summary>
        /// 内城在最初加载是playerData数据为空，导致initlast数据为空，导致在其他地方变化最后一个值的时候可以显示'+N'的增量显示,
        /// 当playerdata数据不为空的时候，执行initlast数据
        /// </summary>
        /// <returns></returns>
        private IEnumerator DelayProcessPlayerDataCoroutine()
        {
            //当ui创建的瞬间没有执行初始化lastvalue，之后的操作会让lastvalue为0，
            // 此时可能内城里面已经拿到playerdata后执行初始化lastvalue，新ui上一个值不是老ui上一个值，
            // 那只能设置两个playerdata都有并且不为空的时候再去执行内城的和其他页面lastvalue一样的策略
            while (!PlayerModel.IsPlayerDataReady)
                yield return null;
            InitLastResourceValue(PlayerModel.PlayerData);
        }
        /// <summary>
        /// Each resource baseline is stock plus its protected amount, which matches the totals
        /// Refresh later passes to the setters. For example, Can 800 with CanProtect 200 seeds
        /// 1000, so a Refresh with unchanged data produces no text.
        /// </summary>
        private void InitLastResourceValue(PlayerData playerData)
        {
            _lastCanValue = playerData.Can + playerData.CanProtect;
            _lastSteelValue = playerData.Steel + playerData.SteelProtect;
            _lastOilValue = playerData.Oil + playerData.OilProtect;
            _lastTombarthiteValue = playerData.Tombarthite + playerData.TombarthiteProtect;
            _lastPopulationValue = playerData.Population;
            _lastTotalArmyNumValue = ArmyManager.GetTotalArmyCount(playerData);
        }
        /// <summary>
        /// Destroying the tracked increment texts here keeps them from staying on screen after the
        /// view is hidden and empties the list for the next enable.
        /// </summary>
        protected void OnDisable()
        {
            if (BuyStrengthButton != null)
            {
                BuyStrengthButton.onClick.RemoveListener(OnBuyStrengthButtonClick);
            }

            if (BuyResourceButton != null)
            {
                BuyResourceButton.onClick.RemoveListener(OnBuyResourcesClick);
            }

            if (BuyDiamondButton != null)
            {
                BuyDiamondButton.onClick.RemoveListener(OnBuyDiamondButtonClick);
            }
            EventHelper.BuildingResourceRecFullAction -= ResourceFull;
            EventHelper.ResourceUpdate -= ResourceUpdate;
            EventHelper.ArmyDataUpdateAction -= ArmyDataUpdate;
            
            ClearInnerCityResourceTextViewList();
        }
        
        #region EventDelegates

        /// <summary>
        /// Sets the matching animator's Show flag and schedules its reset 3 seconds later.
        /// Cancelling first means a repeated full event restarts the 3-second timer, so an earlier
        /// reset does not cut the new one short. Types without a case are ignored, and a missing
        /// animator skips its case.
        /// </summary>
        private void ResourceFull(long buildingId, ResourceType rt)
        {
            switch (rt)
            {
                case ResourceType.Can:
                    if (CanAni == null)
                        return;      
                    CancelInvoke(nameof(ResetCanAni));
                    Invoke(nameof(ResetCanAni), 3.0f);
                    CanAni.SetBool("Show", true);
                    break;
                case ResourceType.Steel:
                    if (SteelAni == null)
                        return;
                    CancelInvoke(nameof(ResetSteelAni));
                    Invoke(nameof(ResetSteelAni), 3.0f);
                    SteelAni.SetBool("Show", true);
                    break;
                case ResourceType.Oil:
                    if (OilAni == null)
                        return;
                    CancelInvoke(nameof(ResetOilAni));
                    Invoke(nameof(ResetOilAni), 3.0f);
                    OilAni.SetBool("Show", true);
                    break;
                case ResourceType.Tombarthite:
                    if (XituAni == null)
                        return;   
                    CancelInvoke(nameof(ResetXiTuAni));
                    Invoke(nameof(ResetXiTuAni), 3.0f);
                    XituAni.SetBool("Show", true);
                    break;
            }
        }

        /// <summary>
        /// These reset handlers are called by name through Invoke, and the call sites use nameof so
        /// the names stay in step.
        /// </summary>
        private void ResetCanAni()
        {
            CanAni.SetBool("Show", false);
        }
        private void ResetSteelAni()
        {
            SteelAni.SetBool("Show", false);
        }
        private void ResetOilAni()
        {
            OilAni.SetBool("Show", false);
        }
        private void ResetXiTuAni()
        {
            XituAni.SetBool("Show", false);
        }
        /// <summary>
        /// The push type is stored before Refresh so that the setters Refresh calls can see it when
        /// deciding whether to spawn increment texts.
        /// </summary>
        private void ResourceUpdate(PushResourceType pushResourceType)
        {
            _pushResourceType = pushResourceType;
            Refresh();
        }
        private void ArmyDataUpdate()
        {
            Refresh();
        }
        
        #endregion

        /// <summary>
        /// The dataChangedInfos argument is not read. Each call made before player data is ready
        /// starts its own waiting coroutine, and each of them refreshes once the data arrives.
        /// </summary>
        protected override void Refresh(object dataChangedInfos = null)
        {
            if (!PlayerModel.IsPlayerDataReady)
            {
                StartCoroutine(DelayRefreshCoroutine());
                return;
            }
            //原子石
            if (PowerTxt != null)
            {
                // Power is always shown as the literal 0 rather than read from player data.
                PowerTxt.text = "0";
            }
            //活力
            if (EnergyTxt != null)
            {
                EnergyTxt.text = SetOriginValue(PlayerModel.PlayerData.Point);
            }
            //活力上限
            if (EnergyMaxTxt != null)
            {
                EnergyMaxTxt.text = "/" + SetOriginValue(PlayerModel.PlayerData.PointMax);
            }
            // total and max are reused in turn for each of the four resources.
            long total ,max ;
            //铀
            if (CanTxt != null)
            {
                // The displayed amount includes protected stock, and SetColor turns the label red
                // once it reaches the cap.
                total = (PlayerModel.PlayerData.Can + PlayerModel.PlayerData.CanProtect);
                max = PlayerModel.PlayerData.CanMax;
                CanTxt.text = SetColor(total, max);
                if (CanBar != null)
                {
                    // A zero cap shows an empty bar instead of dividing by zero. Otherwise, for
                    // example, 750 of 1000 gives 0.75; the float cast keeps integer division from
                    // truncating the result to 0.
                    if (max == 0)
                    {
                        CanBar.value = 0;
                    }
                    else
                    {
                        CanBar.value = total / (float) max; 
                        
                    }
                    
                }
                // Feeds the same total into LastCanValue, whose setter spawns an increment text
                // when the total differs from the previous one.
                RefreshLastResource(ResourceType.Can, PlayerModel.PlayerData);
            }
            //钢
            if (SteelTxt != null)
            {
                total = (PlayerModel.PlayerData.Steel + PlayerModel.PlayerData.SteelProtect);
                max = PlayerModel.PlayerData.SteelMax;
                SteelTxt.text = SetColor(total, max);
                if (SteelBar != null)
                {
                    if (max == 0)
                    {
                        SteelBar.value = 0;
                    }
                    else
                    {
                        SteelBar.value = total / (float) max;
                    }
                    
                }
                RefreshLastResource(ResourceType.Steel, PlayerModel.PlayerData);
            }
            //油
            if (OilTxt != null)
            {
                total = (PlayerModel.PlayerData.Oil + PlayerModel.PlayerData.OilProtect);
                max = PlayerModel.PlayerData.OilMax;
                OilTxt.text =  SetColor(total, max);
                if (OilBar != null)
                {
                    if (max == 0)
                    {
                        OilBar.value = 0;
                    }
                    else
                    {
                        OilBar.value = total / (float) max;
                    }
                }
                RefreshLastResource(ResourceType.Oil, PlayerModel.PlayerData);
            }
            //稀土
            if (XituTxt != null)
            {
                total = (PlayerModel.PlayerData.Tombarthite + PlayerModel.PlayerData.TombarthiteProtect);
                max = PlayerModel.PlayerData.TombarthiteMax;
                XituTxt.text = SetColor(total, max);
                if (XituBar != null)
                {
                    if (max == 0)
                    {
                        XituBar.value = 0;
                    }
                    else
                    {
                        XituBar.value = total / (float) max;
                    }
                    
                }
                RefreshLastResource(ResourceType.Tombarthite, PlayerModel.PlayerData);
            }
            //人口
            if (PopulationTxt != null)
            {
                // Population is compared with PopulationMax and has no protected part added.
                PopulationTxt.text =
                    SetColor(PlayerModel.PlayerData.Population , PlayerModel.PlayerData.PopulationMax);
                RefreshLastResource(ResourceType.Population, PlayerModel.PlayerData);
            }
            //兵种数量
            if (TotalArmyNumValueText != null)
            {
                // The troop total uses the abbreviated SetValue format, and RefreshLastTotalArmy
                // recomputes the same count for the increase check.
                int totalCount = ArmyManager.GetTotalArmyCount(PlayerModel.PlayerData);
                TotalArmyNumValueText.text = SetValue(totalCount);
                RefreshLastTotalArmy(PlayerModel.PlayerData);
            }
            
            //人口上限
            if (PopulationMaxTxt != null)
            {
                PopulationMaxTxt.text = "/" + SetValue(PlayerModel.PlayerData.PopulationMax);
            }
            //黄金
            if (CrashTxt != null)
            {
                // Gold and premium currency are shown as full grouped numbers rather than in the
                // abbreviated form.
                CrashTxt.text = SetOriginValue(PlayerModel.PlayerData.Gold);
            }
            //钻石
            if (DiamondTxt != null)
            {
                DiamondTxt.text = SetOriginValue(PlayerModel.PlayerData.RechargeCurrency);
            }
            
        }
        /// <summary>
        /// Wraps the abbreviated value in a red rich-text color tag when count is at or above
        /// maxcount. For example, 1000 of 1000 is red and 999 is plain; with a cap of 0, any
        /// non-negative amount is red.
        /// </summary>
        private string SetColor(long count,long maxcount)
        {
            if (count >= maxcount)
            {
                return "<color=#ff0000>" + SetValue(count) + "</color>";
            }
            else
            {
                return SetValue(count);
            }
        }

        /// <summary>
        /// Narrows the value to int and formats it with CommonUtils.Num_K.
        /// </summary>
        private string SetValue(long value)
        {
            return SetValue((int) value);
        }
        private string SetValue(int value)
        {
            return CommonUtils.Num_K(value);
        }
        /// <summary>
        /// The format n0 adds group separators for the current culture and drops decimals, for
        /// example 1234567 becomes 1,234,567 under an English culture.
        /// </summary>
        private string SetOriginValue(long value)
        {
            // 格式化带三位一个逗号的数字
            return value.ToString("n0");
        }
        /// <summary>
        /// Started by Refresh when data was not ready; when it calls Refresh again, the readiness
        /// check passes.
        /// </summary>
        IEnumerator DelayRefreshCoroutine()
        {
            while(!PlayerModel.IsPlayerDataReady)
                yield return null;
            Refresh();
        }

        /// <summary>
        /// In the IsFuture branch each of the three purchase buttons only shows an unavailable tip;
        /// otherwise its action runs after the SecondEvent delay.
        /// </summary>
        private void OnBuyDiamondButtonClick()
        {
            if (VersionBranch.IsFuture)
            {
                MessageBoxManager.ShowFloatTip(LangUtil.GetString("IDS_Error_Unavailable"));
                return;
            }
            SecondEvent(OnBuyDiamondButtonEvent);
        }

        private void OnBuyDiamondButtonEvent()
        {
            Debug.Log("OnBuyDiamondButtonClick");
        }

        private void OnBuyResourcesClick()
        {
            if (VersionBranch.IsFuture)
            {
                MessageBoxManager.ShowFloatTip(LangUtil.GetString("IDS_Error_Unavailable"));
                return;
            }
            SecondEvent(OnBuyResourcesEvent);
        }

        private void OnBuyResourcesEvent()
        {
            // Opens the resource purchase view with Can passed as its data, whichever resource
            // label the player looked at.
            ResourceType type = ResourceType.Can;
            CODWindowManager.Instance.Open(UiViewEnum.ResourceView,type,WindowLayer.Window,WindowAni.DefaultOpen);
        }
        private void OnBuyStrengthButtonClick()
        {
            if (VersionBranch.IsFuture)
            {
                MessageBoxManager.ShowFloatTip(LangUtil.GetString("IDS_Error_Unavailable"));
                return;
            }
            SecondEvent(OnBuyStrengthButtonEvent);
        }
        private void OnBuyStrengthButtonEvent()
        {
            CODWindowManager.Instance.Open(UiViewEnum.EnergyChargeView, null, WindowLayer.Window,WindowAni.DefaultOpen);
        }

        /// <summary>
        /// _cor is non-null while an action is waiting, and _act holds the action it will run.
        /// </summary>
        private UnityEngine.Coroutine _cor = null;
        System.Action _act = null;
        /// <summary>
        /// A request is dropped while another is pending, so a double tap within Delaytime runs
        /// only the first action. The coroutine is started through Utility.UtilityStartCoroutine
        /// rather than on this component.
        /// </summary>
        private void SecondEvent(System.Action act)
        {
            if(_cor != null)
                return;
            _act = act;

            _cor = Utility.UtilityStartCoroutine(TimeEvent());
        }

        private IEnumerator TimeEvent()
        {
            yield return new WaitForSeconds(Delaytime);
            // _cor is cleared only after the action returns, so new requests are accepted from
            // that point; if the action throws, _cor stays set and later requests are dropped.
            _act();
            _cor = null;
        }

        private void RefreshLastTotalArmy(PlayerData playerData)
        {
            LastTotalArmyNumValue = ArmyManager.GetTotalArmyCount(playerData);
        }

        /// <summary>
        /// Each case checks its own label because the setter parents the increment text under that
        /// label's transform. Resource types without a case do nothing.
        /// </summary>
        private void RefreshLastResource(ResourceType resourceType, PlayerData playerData)
        {
            switch (resourceType)
            {
                case ResourceType.Can:
                    if (CanTxt == null)
                        return;
                    LastCanValue = playerData.Can + playerData.CanProtect;
                    break;
                case ResourceType.Steel:
                    if (SteelTxt == null)
                        return;
                    LastSteelValue = playerData.Steel + playerData.SteelProtect;
                    break;
                case ResourceType.Oil:
                    if (OilTxt == null)
                        return;
                    LastOilValue = playerData.Oil + playerData.OilProtect;
                    break;
                case ResourceType.Tombarthite:
                    if (XituTxt == null)
                        return;
                    LastTombarthiteValue = playerData.Tombarthite + playerData.TombarthiteProtect;
                    break;
                case ResourceType.Population:
                    if (PopulationTxt == null)
                        return;
                    LastPopulationValue = playerData.Population;
                    break;
            }
        }
        /// <summary>
        /// 设置内城增减量数据
        /// </summary>
        /// <param name="lastValue"></param>
        /// <param name="currentValue"></param>
        /// <param name="parentTransform"></param>
        /// <param name="uiName"></param>
        private void SetInnerCityResourceTextView(long lastValue, long currentValue, Transform parentTransform, string uiName)
        {
            //解析到资源点收获的时候应主动消除land弹窗已经存在的UI，以防内存泄露，所以此类逻辑走在此处
            if (_pushResourceType == PushResourceType.BuildingRec)
                return;
            //显示内城大厅增量数据
            string path = FileUtil.GetFileFullPath(uiName);
            // The prefab is loaded by its resolved path on every call; if loading returns null,
            // nothing is spawned.
            GameObject gameObject = Assets.CustomAssets.Scripts.Foundation.Res.Assets.Load<GameObject>(path);
            GameObject o = null;
            if (gameObject != null)
            {
                // The text is added as the label's last sibling so it draws above the label,
                // placed 30 units below the parent's origin, and given the old value, the new
                // value and whether it rose. For example, 800 to 1000 passes true.
                o =  Utility.AddChildGameObjectAsLastSibling(gameObject, parentTransform);
                o.transform.localPosition = new Vector3(0, -30, 0);
                o.GetComponent<Assets.CustomAssets.Scripts.ModelView.Ui.InnerCity.InnerCityResourceTextModelView>().SetData(lastValue, currentValue, currentValue> lastValue);
                _tempInnerInnerCityResourceTextViewList.Add(o);
            }
        }
        private void ClearInnerCityResourceTextViewList()
        {
            foreach (GameObject o in _tempInnerInnerCityResourceTextViewList)
            {
                if (o != null)
                    Destroy(o);
            }
            _tempInnerInnerCityResourceTextViewList.Clear();
        }
    }
}
