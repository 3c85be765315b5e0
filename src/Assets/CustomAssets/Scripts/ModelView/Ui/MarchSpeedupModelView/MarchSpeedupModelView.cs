/*
 * Carries the data for a march speed-up window. MarchSpeedParam bundles the march, view and speed
 * types, item behavior, total and current times, a sender and a callback, and the model view
 * stores it from SetData. While enabled, the model re-posts a data-change event on every item
 * update so views re-read the data.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Com.Albetro.Cod.Protocol;
using CustomAssets.Scripts.ModelView.Ui.BackPack;
using System;

namespace Assets.CustomAssets.Scripts.ModelView.Ui.MarchSpeedupModelView
{
    public class MarchSpeedParam
    {
        public MarchViewType ViewType;
        public SpeedType Speedtype;
        public MarchInfo March;
        /// <summary>
        /// Defaults to SpeedItem unless the caller sets another behavior.
        /// </summary>
        public ItemBehavior UseItemBehavior = ItemBehavior.SpeedItem;
        public int TotalTime;
        public int CurrentTime;
        public SpeedUpSender Sender;
        public Action<ResourceType, long, int> CommisionSendMsg;

        
    }
    public class MarchSpeedupModelView : WindowModelViewBase
    {
        public MarchSpeedParam CurrentData;
        public override void SetData(object param)
        {
            base.SetData(param);
            CurrentData = (MarchSpeedParam)param;
            SafePostDataChangeEvent();
        }

        protected void OnEnable()
        {
            EventHelper.ItemUpdate += OnRefreshData;
        }

        protected void OnDisable()
        {
            EventHelper.ItemUpdate -= OnRefreshData;
        }

        void OnRefreshData()
        {
            SafePostDataChangeEvent();
        }
    }
}
