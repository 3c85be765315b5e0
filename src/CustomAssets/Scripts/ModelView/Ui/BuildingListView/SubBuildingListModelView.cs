/*
 * Unpacks a SubBuildingData parameter into the building model view, index and id fields of the
 * sub-building list window.
 */
using System;
using Assets.CustomAssets.Scripts.ModelView.Building;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using UnityEngine.Events;

namespace CustomAssets.Scripts.ModelView.Ui.BuildingListView
{
    public class SubBuildingData
    {
        public BuildingBaseModelView BaseModelView;
        public int Index;
        public int Id;
    }
    public class SubBuildingListModelView : Assets.CustomAssets.Scripts.Foundation.ModelView.WindowModelViewBase
    {
      public BuildingBaseModelView Data;
      public int Index;
      public int Id;
        public override void SetData(object param)
        {
            base.SetData(param);
            // The cast requires a SubBuildingData; its three fields are copied one to one into
            // Data, Index and Id.
            SubBuildingData par = (SubBuildingData) param;
            Data = par.BaseModelView;
            Index = par.Index;
            Id = par.Id;
        }
    }
}
