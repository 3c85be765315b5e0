/*
 * Loads the text table for GdsManager.CurrentLang and indexes it by string Id;
 * GdsManager.GetValueFunc reads from it. Unlike the other tables, it skips base.LoadData and
 * fetches its own bytes through ReadDataConfig.
 */
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using UFramework;
using UnityEngine;


namespace Assets.CustomAssets.Scripts.Model.Gds
{
    public class GdsLanguage : BaseGds
    {
        private readonly Dictionary<string, Language> _dic = new Dictionary<string, Language>();

        public GdsLanguage(){}
		public override void LoadData()
        {
            string language = GdsManager.Instance.CurrentLang;
            // File name examples: an empty or null CurrentLang reads language_en, cn reads
            // language, and fr reads language_fr.
            if (string.IsNullOrEmpty(language))
            {
                language = "language_en";
            }
            else if (language == "cn")
            {
                language = "language";
            }
            else
            {
                language = "language_" + language;
            }

            byte[] rowData = GdsManager.Instance.ReadDataConfig(language);
            Language_ARRAY arr = Language_ARRAY.Parser.ParseFrom(rowData);
            foreach (Language item in arr.Items)
            {
                // A repeated Id keeps the first text and logs the rest with Debug.LogError.
                if(_dic.ContainsKey(item.Id))
                {
                    Debug.LogError("Language 数据中有Id重复数据!! Id:" + item.Id);
                }
                else
                {
                    _dic.Add(item.Id, item);
                }
            }
        }

        public Language GetItemById(string id)
        {
            // A null id throws from ContainsKey; an absent one returns null.
            if (_dic.ContainsKey(id))
            {
                return _dic[id];
            }

            return null;
        }

        public Dictionary<string, Language> GetAllItem()
        {
            return _dic;
        }
    }
}
