/*
 * Carries speed-up requests to the item speed-up window. Each ItemSpeedOpen bundles a sender,
 * start, end and total time values, a SpeedType, an id, and a callback taking a resource type, a
 * long and an int. SetData stores the list passed in as CurrentList; it does not assign
 * CurrentData.
 */
using System;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.ModelView;

namespace CustomAssets.Scripts.ModelView.Ui.BackPack
{
    public class ItemSpeedOpen
    {
        public SpeedUpSender Sender;

        /// <summary>
        /// 结束时间
        /// </summary>
        public int EndTime;

        /// <summary>
        /// 开始时间
        /// </summary>
        public int StartTime;
        
        /// <summary>
        /// 总时间
        /// </summary>
        public int TotalTime;
        
        public Assets.CustomAssets.Scripts.Model.ClientSync.SpeedType Speedtype;
        
        public long Id;
        
        public Action<Com.Albetro.Cod.Protocol.ResourceType,long,int> CommisionSendMsg;
    }

    public class ItemSpeedUpModelView : WindowModelViewBase
    {
        public List<ItemSpeedOpen> CurrentList;
        
        public ItemSpeedOpen CurrentData;
        
        public override void SetData(object param)
        {
            base.SetData(param);
            
            CurrentList = (List<ItemSpeedOpen>)param;
           
            SafePostDataChangeEvent();
        }
    }
}
