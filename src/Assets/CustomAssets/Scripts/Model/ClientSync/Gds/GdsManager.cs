/*
 * Holds every game data table in one static dictionary keyed by each table class's full type name,
 * and serves those tables to the rest of the client. InitGds drives the whole cycle: it makes a
 * fresh dictionary, registers one new instance per table, calls LoadData on each, logs how long
 * that took, sets LoadGdsFinish and hands GdsInitFinish to FunUtil.SafePostEvent. GdsLanguage
 * reads its file through ReadDataConfig, which calls the delegate the host assigns to
 * ReadFileDataFunc, and it also reads CurrentLang. Both must therefore be set before InitGds.
 * Other code fetches tables with GetGds, and GetValueFunc turns a text id into its loaded
 * translation.
 */
using System;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Model.Gds;
using UFramework;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.Gds
{
    public class GdsManager : IDataSource
    {
        /// <summary>
        /// Null until InitGds runs. It is static, so every GdsManager object shares the same
        /// tables. Keys are concrete type full names, so a lookup by a base class finds nothing.
        /// </summary>
        private static Dictionary<string, BaseGds> _gdsCollection;

        /// <summary>
        /// ReadDataConfig invokes this with no null check, so it must be assigned before InitGds.
        /// </summary>
        public Func<string, byte[]> ReadFileDataFunc;

        /// <summary>
        /// 加载GDS
        /// </summary>
        public static Action GdsInitFinish;

        private static GdsManager _instance;

        public bool LoadGdsFinish;
        /// <summary>
        /// GdsLanguage reads this once while loading. Changing it afterwards has no effect until
        /// InitGds runs again.
        /// </summary>
        public string CurrentLang = string.Empty;

        public GdsManager()
        {
        }

        public static GdsManager Instance
        {
            get
            {
                // Created on first access. The constructor is public, but _gdsCollection is static
                // either way.
                if (_instance == null)
                {
                    _instance = new GdsManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// 表注册
        /// </summary>
        public void RegistAllGds()
        {
            Register(
                new GdsIap(),new GdsIapItem(),new GdsSetting()
                ,new GdsTaskList()
                ,new GdsWeeklyActivity()
                ,new GdsDailyActivity()
                ,new GdsBuildingLevel()
                ,new GdsBuildingBasic()

                ,new GdsBullet()
                ,new GdsConditionType()
                ,new GdsCommission()
                ,new GdsCommissionHero()
                ,new GdsCommissionReward()
                
                ,new GdsCommissionTime()
                ,new GdsCommissionExtraReward()
                ,new GdsDropShow()
                ,new GdsEventData()
                ,new GdsFirstRecharge()

                
                
                
                ,new GdsHeroLevelData()
                ,new GdsHeroList()
                ,new GdsHeroSkill()
                ,new GdsHeroTalent()
                ,new GdsHeroAI()
                ,new GdsAItype()    
                
                ,new GdsItem()
                ,new GdsPlayerLevelData()
                ,new GdsPveScene()
                ,new GdsPveChapter()
                ,new GdsPveStar()
                
                
                ,new GdsPveStarReward()
                ,new GdsPVESkillList()
                ,new GdsPVESkillLevelData()
                ,new GdsPVESkillData()
                ,new GdsRegion()

                ,new GdsStory()
                ,new GdsArmsData()
                ,new GdsRank()
                ,new GdsWeaponBasic() 
                ,new GdsWeaponUpgrade()

                ,new GdsWeaponAdditiveAtbList()
                ,new GdsWeaponRareList()
                ,new GdsWeaponParts()
                ,new GdsFormation()
                ,new GdsLanguage()
                
                ,new GdsLogin7()
                
                
                ,new GdsEnemySet()
                ,new GdsFormationList()
                ,new GdsBuildingLimit()
                ,new GdsExchange()
                ,new GdsRestraint()
                ,new GdsLuckyCost()
                ,new GdsPvpSkillBuff()
                ,new GdsPVPSkill()
                ,new GdsMonster()
                ,new GdsResourceField()
                ,new GdsResourceSpread()
                ,new GdsCity()
                ,new GdsTerrain()
                ,new GdsGuide()
                ,new GdsStarAttribute()
                ,new GdsFormationRectPosition()
                ,new GdsConversion()
                ,new GdsPVEEffect()
                ,new GdsPVESkillLevelup()
                ,new GdsShop()
                ,new GdsShopItem()
                ,new GdsOutbuildings()
                ,new GdsOutbuildingsFunction()
                ,new GdsEnemyField()
                ,new GdsAreaCount()
                ,new GdsAreaUnlcok()
                ,new GdsBuildingEffect()
                ,new GdsPVPSkillList()
                ,new GdsAttackType()
            );
        }

        private void LoadAllGds()
        {
            foreach (var item in _gdsCollection)
            {
                item.Value.LoadData();
            }
            // Runs inside the span timed by InitGds, so the logged parse time includes this
            // collection.
            GC.Collect();
        }

        public T GetGds<T>() where T : BaseGds
        {
            string fileName = typeof(T).FullName;
            // Before InitGds the dictionary is null and this call throws. After OnRestartGame the
            // dictionary is empty and null is returned.
            _gdsCollection.TryGetValue(fileName, out var outValue);
            return outValue as T;
        }
        
        public void OnRestartGame()
        {
            // Only empties the tables. LoadGdsFinish stays true, and InitGds must run again before
            // GetGds returns anything.
            _gdsCollection.Clear();
        }

        public byte[] ReadDataConfig(string fileName)
        {
            var fileData = ReadFileDataFunc.Invoke(fileName);
            return fileData;
        }

        public void InitGds()
        {
            // A new dictionary each time keeps a second InitGds from failing on keys that were
            // already added.
            _gdsCollection = new Dictionary<string, BaseGds>();
            RegistAllGds();

            float startTime = 0;
            float endTime = 0;

            startTime = Time.realtimeSinceStartup;
            LoadAllGds();
            endTime = Time.realtimeSinceStartup;
            // realtimeSinceStartup is in seconds; for example, a start of 2.10 and an end of 2.85
            // logs 0.75.
            Debug.Log("$$$$$Parse All Gds Total Time: " + (endTime - startTime));
            LoadGdsFinish = true;
            FunUtil.SafePostEvent(GdsInitFinish);
        }

        
        private void Register(params BaseGds[] gdsInstances)
        {
            foreach (var gds in gdsInstances)
            {
                Register(gds);
            }
        }

        private void Register(BaseGds gds)
        {
            // Dictionary.Add throws ArgumentException if the same table type is registered twice
            // in one InitGds.
            _gdsCollection.Add(gds.GetType().FullName, gds);
        }
        
        public string GetValueFunc(string id)
        {
            string value;

            // Needs GdsLanguage registered and loaded. A missing id falls back to the id itself,
            // so "title_main" with no row is shown as "title_main".
            Language langdata = GetGds<GdsLanguage>().GetItemById(id);
            if (langdata != null)
            {
                value = langdata.Value;
            }
            else
            {
                value = id;
            }

            return value;
        }
    }
}
