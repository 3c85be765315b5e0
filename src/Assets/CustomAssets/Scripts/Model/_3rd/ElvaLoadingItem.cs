/*
 * A loading step that passes the LastGameServerId saved by TicketServerLogin to ElvaUtil and ends
 * after one frame; when no id has been saved, GetInt gives 0, so "0" is passed.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.LoadingProgress;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Model._3rd
{
    public class ElvaLoadingItem : LoadingItemBase
    {
        protected override IEnumerator ActualLoadingCoroutine()
        {
            Singleton<ElvaUtil>.Instance.PostInitSetting(PlayerPrefs.GetInt("LastGameServerId").ToString());
            yield return null;
        }
    }
}
