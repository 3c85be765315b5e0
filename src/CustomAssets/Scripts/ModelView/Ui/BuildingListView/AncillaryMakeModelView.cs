/*
 * Passes an AncillaryData bundle to the ancillary make window: the Outbuildings config entry, the
 * OutBuildingInfo and the function text. SetData casts the parameter, stores it and calls
 * SafePostDataChangeEvent.
 */
using System.Collections.Generic;
using Com.Albetro.Cod.Protocol;
using UFramework;

namespace CustomAssets.Scripts.ModelView.Ui.BuildingListView
{
    public class AncillaryData
    {
        public UFramework.Outbuildings Data;
        public OutBuildingInfo Info;
        public List<string> FuncStrs;
        public string FuncDes;
    }
    public class AncillaryMakeModelView : Assets.CustomAssets.Scripts.Foundation.ModelView.WindowModelViewBase
    {
        public AncillaryData CurrentData;
        public override void SetData(object param)
        {
            base.SetData(param);
            
            CurrentData = (AncillaryData)param;
            SafePostDataChangeEvent();
        }
    }
}
