/*
 * Keeps the PvE home window refreshed while march data changes. OnEnable subscribes to the march
 * list, march update, add, remove and queue delete events and to the player refresh event, then
 * posts one change event right away. OnDisable removes the same handlers. Every handler ignores
 * its arguments and only posts a change event.
 */
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.Gds;
using Com.Albetro.Cod.Protocol;

namespace CustomAssets.Scripts.ModelView.Ui.PveHomeNewModelView
{
    public class PveHomeNewModelView:WindowModelViewBase
    {
        public WorldType CurrentType;
        protected void OnEnable()
        {
            base.OnEnable();
            EventHelper.OnMyMarchListUpdate += OnMarchListUpdate;
            EventHelper.OnMyMarchInfoUpdate += OnMarchInfoUpdate;
            EventHelper.OnMyMarchInfoAdd += OnMarchInfoAdd;
            EventHelper.OnMyMarchInfoRemove += OnMarchInfoRemove;
            EventHelper.RefreshPlayerInfo += UpdateMarchList;
            EventHelper.OnMarchQueueDelete += OnMarchQueueDelete;
            // The immediate post lets views draw at enable time without waiting for a march event.
            UpdateMarchList();
        }

        private void OnDisable()
        {
            EventHelper.OnMyMarchListUpdate -= OnMarchListUpdate;
            EventHelper.OnMyMarchInfoUpdate -= OnMarchInfoUpdate;
            EventHelper.OnMyMarchInfoAdd -= OnMarchInfoAdd;
            EventHelper.OnMyMarchInfoRemove -= OnMarchInfoRemove;
            EventHelper.RefreshPlayerInfo -= UpdateMarchList;
            EventHelper.OnMarchQueueDelete -= OnMarchQueueDelete;
        }

        /// <summary>
        /// Carries no march data; listeners receive only a change notice.
        /// </summary>
        void UpdateMarchList()
        {
            SafePostDataChangeEvent();
        }

        /// <summary>
        /// The dictionary argument is not used.
        /// </summary>
        private void OnMarchListUpdate(Dictionary<long, MarchInfo> marchDic)
        {
            UpdateMarchList();
        }

        private void OnMarchInfoUpdate(MarchInfo marchInfo)
        {
            UpdateMarchList();
        }

        private void OnMarchInfoAdd(MarchInfo marchInfo)
        {
            UpdateMarchList();
        }

        private void OnMarchInfoRemove(long marchId)
        {
            UpdateMarchList();
        }

        private void OnMarchQueueDelete()
        {
            UpdateMarchList();
        }
    }
}
