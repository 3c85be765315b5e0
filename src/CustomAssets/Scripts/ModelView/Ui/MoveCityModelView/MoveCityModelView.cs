/*
 * Stores the move-city parameters from window data and posts a change event. MoveCityParam maps
 * integer keys to city GameObjects.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using System.Collections.Generic;
using UnityEngine;

namespace CustomAssets.Scripts.ModelView.Ui.MoveCityModelView
{
    public class MoveCityModelView : WindowModelViewBase
    {
        public MoveCityParam CityParam;
        public override void SetData(object param)
        {
            base.SetData(param);
            CityParam = (MoveCityParam)param;
            SafePostDataChangeEvent();
        }
    }

    public class MoveCityParam
    {
        public Dictionary<int,GameObject> UserCityList;
    }
}
