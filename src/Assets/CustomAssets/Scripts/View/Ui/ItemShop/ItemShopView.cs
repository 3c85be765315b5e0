/*
 * Runs the item shop window: it rebuilds a list of shop cells from the player's shop items and
 * shows the refresh countdown, refresh cost, remaining refreshes and currency totals. OnEnable
 * binds the UI listeners and global shop, refresh and resource events, and OnDisable unbinds them.
 * The refresh button sends a server request, and its response replaces the player's shop item map
 * and rebuilds the list. Init reads the refresh limit and cost factor from settings row 1;
 * UpdateRefreshInfo computes the cost that the refresh button checks.
 */
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.Network.Socket;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.ModelView.Ui.ItemShop;
using Com.Albetro.Cod.Protocol;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.ItemShop
{
    public class ItemShopView : Window<ItemShopModelView>
    {
        [SerializeField] protected Button BackButton;
        [SerializeField] protected Toggle AllTog;
        [SerializeField] protected Toggle NewGetTog;
        [SerializeField] protected Text RefrshTime;
        [SerializeField] protected Text RefrshRemainingCount;
        [SerializeField] protected Button RefrshButton;
        [SerializeField] protected Text GoldValue;
        [SerializeField] protected Text MoneyValue;
        [SerializeField] protected Text DiamondValue;
        [SerializeField] protected Transform ScrollContent;
        [SerializeField] protected ShopCell ItemCellPrefab;
        [SerializeField] protected Text RefreshCostText;

        /// <summary>
        /// Refresh limit and cost factor, read once in Init from setting id 1.
        /// </summary>
        private int _refreshMaxCount;
        private int _refreshFator;
        /// <summary>
        /// Computed by UpdateRefreshInfo and read by OnClickRefreshButton; it stays 0 until the
        /// first UpdateRefreshInfo.
        /// </summary>
        private int _useRefreshGold;

        protected override void Refresh(object dataChangedInfos = null)
        {
            UpdateShopItemData();
            UpdateRefreshInfo();
        }

        protected void Update()
        {
            // The cooldown end minus server time is divided by 1000 to get seconds for display.
            var remainTime = PlayerModel.PlayerData.PlayerShopRefreshCDTime - Utility.GetServerTime();
            if (remainTime > 0)
                RefrshTime.text = CommonUtils.SecondToString((int)remainTime / 1000);
            else
                RefrshTime.text = "0";
        }

        protected void OnEnable()
        {
            AllTog.onValueChanged.AddListener(OnToggleChange);
            NewGetTog.onValueChanged.AddListener(OnToggleChange);
            RefrshButton.onClick.AddListener(OnClickRefreshButton);
            BackButton.onClick.AddListener(OnClickBackButton);
            EventHelper.ShopInfoChanged += UpdateShopItemData;
            EventHelper.ShopRefreshInfoChanged += UpdateRefreshInfo;
            EventHelper.ResourceUpdate += UpdateRefreshResourceInfo;
        }

        protected void OnDisable()
        {
            AllTog.onValueChanged.RemoveListener(OnToggleChange);
            NewGetTog.onValueChanged.RemoveListener(OnToggleChange);
            RefrshButton.onClick.RemoveListener(OnClickRefreshButton);
            BackButton.onClick.RemoveListener(OnClickBackButton);
            EventHelper.ShopInfoChanged -= UpdateShopItemData;
            EventHelper.ShopRefreshInfoChanged -= UpdateRefreshInfo;
            EventHelper.ResourceUpdate -= UpdateRefreshResourceInfo;
        }

        protected override void Init()
        {
            _refreshMaxCount = GdsManager.Instance.GetGds<GdsSetting>().GetItemById(1).ShopRefreshTimes;
            _refreshFator = GdsManager.Instance.GetGds<GdsSetting>().GetItemById(1).ShopRefreshCost;
        }

        private void OnToggleChange(bool arg0)
        {
            // The toggle turning off is ignored, so only a toggle turning on rebuilds the list.
            // Both tabs rebuild the same list.
            if (!arg0)
                return;
            if (AllTog.isOn)
            {
                UpdateShopItemData();
            }
            else if (NewGetTog.isOn)
            {
                UpdateShopItemData();
            }
        }

        private void OnClickRefreshButton()
        {
            EDebug.Log("OnClickRefreshButton", false);
            var remainTime = PlayerModel.PlayerData.PlayerShopRefreshCDTime - Utility.GetServerTime();
            // The request goes out when the cooldown has run out or the player has at least the
            // current refresh cost in gold.
            if (remainTime <= 0 || PlayerModel.PlayerData.Gold >= _useRefreshGold)
            {
                var req = new ReqShopRefresh();
                // RefreshShopInfo handles the response.
                NoObjSingleton<PomeloClient>.Instance.Request(CmdWrapper.Types.CmdType.ReqShopRefresh, req, RefreshShopInfo, null);
            }
            else
            {
                EDebug.Log("OnClickRefreshButton 资源不足", false);
            }
        }

        private void RefreshShopInfo(byte[] data)
        {
            EDebug.Log("RefreshShopInfo success", false);
            var res = ResShopRefresh.Parser.ParseFrom(data);
            // The map is cleared before refilling, so items missing from the response are dropped.
            PlayerModel.PlayerData.PlayerShopItems.Clear();
            foreach (var shopItem in res.ShopItems)
            {
                PlayerModel.PlayerData.PlayerShopItems[shopItem.Key] = shopItem.Value;
            }
            UpdateShopItemData();
        }

        private void OnClickBackButton()
        {
            Close(WindowAni.CloseAniNone, null);
        }

        private void UpdateShopItemData()
        {
            var shopItems = new List<ProtoShopItem>();
            if (PlayerModel.PlayerData.PlayerShopItems != null)
            {
                foreach (var shopItem in PlayerModel.PlayerData.PlayerShopItems)
                {
                    shopItems.Add(shopItem.Value);
                }
            }
            // Destroy is deferred, so indexing up to childCount still reaches every old cell; new
            // cells are appended after them.
            for (int i = 0; i < ScrollContent.childCount; i++)
            {
                Destroy(ScrollContent.GetChild(i).gameObject);
            }
            for (int i = 0; i < shopItems.Count; i++)
            {
                var cell = Utility.AddChildAsLastSibling(ItemCellPrefab, ScrollContent);
                cell.SetData(shopItems[i]);
            }
        }

        private void UpdateRefreshResourceInfo(PushResourceType pushResourceType)
        {
            UpdateRefreshInfo();
        }

        private void UpdateRefreshInfo()
        {
            // The next refresh is numbered one past those used, capped at the limit.
            int refreshNum = PlayerModel.PlayerData.PlayerShopRefreshNum + 1;
            if (refreshNum > _refreshMaxCount)
                refreshNum = _refreshMaxCount;
            // Cost rises every two refreshes: numbers 1 and 2 cost one factor, 3 and 4 cost two.
            // With factor 10, refresh 3 costs ceil(1.5) × 10 = 20.
            _useRefreshGold = Mathf.CeilToInt(refreshNum / 2f) * _refreshFator;
            var remainTime = PlayerModel.PlayerData.PlayerShopRefreshCDTime - Utility.GetServerTime();
            if (remainTime > 0)
                RefrshTime.text = CommonUtils.SecondToString((int)remainTime / 1000);
            else
                RefrshTime.text = "00:00:00";
            RefreshCostText.text = _useRefreshGold.ToString();
            int remainCount = _refreshMaxCount - PlayerModel.PlayerData.PlayerShopRefreshNum;
            // Clamped at 0; at 0 the button is disabled and grayed.
            remainCount = Mathf.Max(remainCount, 0);
            RefrshRemainingCount.text = remainCount.ToString();
            RefrshButton.interactable = remainCount > 0;
            UiEffectTool.SetImageGray(RefrshButton.GetComponent<Image>(), !RefrshButton.interactable);
            GoldValue.text = CommonUtils.Num_K(PlayerModel.PlayerData.Gold);
            MoneyValue.text = "0";
            DiamondValue.text = CommonUtils.Num_K(PlayerModel.PlayerData.RechargeCurrency);
        }
    }
}
