/*
 * Keeps the menu's parameter object whole in MenuParam, lifts its tile point into Wpoint, then
 * tells listeners that the data changed.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Com.Albetro.Cod.Protocol;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.ModelView.Ui.World
{
    /// <summary>
    /// What the tap menu of the world map was opened for: a world point, or a march.
    /// </summary>
    public class BuildingMenuModelView : WindowModelViewBase
    {
        public class BuildingMenuParam
        {
            public Vector2 menuPos;
            public TilePointData mp;
            public float delayTime;
            public MarchInfo marchInfo;
            public bool isMarchLine;
            public GameObject HeadquaterPrefab;
            public GameObject UserFunBuildPrefab;
        }

        public BuildingMenuParam MenuParam;

        public TilePointData Wpoint;

        public override void SetData(object param)
        {
            base.SetData(param);
            // A parameter of any other type throws InvalidCastException here; a null one leaves
            // MenuParam null and then fails on the next line.
            MenuParam = (BuildingMenuParam)param;
            Wpoint = MenuParam.mp;
            // Posted last, so listeners see both MenuParam and Wpoint already set.
            SafePostDataChangeEvent();
        }
    }
}
