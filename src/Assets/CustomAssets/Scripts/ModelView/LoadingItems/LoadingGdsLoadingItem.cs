/*
 * Loading step that initialises the game data tables for the saved language and prepares battle
 * mission and minimap data. It then points localisation lookups at the tables, builds the
 * inner-city tile map from a bundled asset, and raises GdsLoadingFinished.
 */
using System;
using System.Collections;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.LoadingProgress;
using Assets.CustomAssets.Scripts.Foundation.Res;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.City;
using Assets.CustomAssets.Scripts.Model.Player;

namespace Assets.CustomAssets.Scripts.ModelView.LoadingItems
{
    public class LoadingGdsLoadingItem : LoadingItemBase
    {
        public static Action GdsLoadingFinished;
        protected override IEnumerator ActualLoadingCoroutine()
        {
            // The language must be set before InitGds so that the tables load for it.
            GdsManager.Instance.CurrentLang = UnityEngine.PlayerPrefs.GetString("Language");
            //加载c#Gds
            GdsManager.Instance.InitGds();
            
            NoObjSingleton<BattleData>.Instance.InitMissionInfo();
            NoObjSingleton<BattleData>.Instance.InitGdsMiniMap();
            LangUtil.GetValueFunc = GdsManager.Instance.GetValueFunc;
            byte[] tileData = Foundation.Res.Assets.Load<UnityEngine.TextAsset>("data/InnerCity").bytes;
            CityMap.InitTileMap(tileData);

            Utility.SafePostEvent(GdsLoadingFinished);
            // All the work runs synchronously in one frame; the single yield only ends the
            // coroutine.
            yield return null;
        }
    }
}
