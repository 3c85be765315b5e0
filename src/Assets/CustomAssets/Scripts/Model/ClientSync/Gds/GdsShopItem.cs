/*
 * Caches ShopItem rows keyed by Id. LoadData fills the cache from the ShopItem_ARRAY parsed out of
 * RowData, and GetShopItemById and GetAllShopItems read from it.
 */
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Model.Gds;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.Gds
{
    public class GdsShopItem : BaseGds
    {
        private readonly Dictionary<int, ShopItem> _dic = new Dictionary<int, ShopItem>();

        public GdsShopItem()
        {
        }

        public override void LoadData()
        {
            base.LoadData();

            var datas = ShopItem_ARRAY.Parser.ParseFrom(RowData);
            foreach (var d in datas.Items)
            {
                // Duplicate Ids are dropped silently and the earlier row stays. Calling LoadData
                // again adds only the Ids that are not yet present.
                if (_dic.ContainsKey(d.Id))
                {
                    continue;
                }

                _dic.Add(d.Id, d);
            }
        }

        public ShopItem GetShopItemById(int id)
        {
            if (_dic.ContainsKey(id))
            {
                return _dic[id];
            }
            return null;
        }

        /// <summary>
        /// Returns the cache itself, not a copy, so any change a caller makes shows up in every
        /// later lookup.
        /// </summary>
        public Dictionary<int, ShopItem> GetAllShopItems()
        {
            return _dic;
        }
    }
}
