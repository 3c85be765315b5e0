/*
 * Caches Shop rows by Id. LoadData parses RowData as a Shop_ARRAY and copies its Items into _dic,
 * and GetShopItemById and GetAllShop then read from that map. Lookups find nothing until LoadData
 * has run.
 */
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Model.Gds;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.Gds
{
    public class GdsShop : BaseGds
    {
        private readonly Dictionary<int, Shop> _dic = new Dictionary<int, Shop>();

        public GdsShop()
        {

        }

        public override void LoadData()
        {
            base.LoadData();

            var datas = Shop_ARRAY.Parser.ParseFrom(RowData);
            foreach (var d in datas.Items)
            {
                // A repeated Id is skipped without any log, so the first row with that Id is the
                // one kept.
                if(_dic.ContainsKey(d.Id))
                {
                    continue;
                }

                _dic.Add(d.Id, d);
            }
        }

        public Shop GetShopItemById(int id)
        {
            if (_dic.ContainsKey(id))
            {
                return _dic[id];
            }
            return null;
        }

        public Dictionary<int,Shop> GetAllShop()
        {
            return _dic;
        }
    }
}
