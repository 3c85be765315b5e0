/*
 * A row component for the building queue list, with the same Inspector fields as a bookmark cell.
 * SetData takes a CollectionMarkInfo and does nothing with it, and no listeners are attached, so
 * each row shows only its prefab contents. The static OnRefreshClick is the event
 * BuildingQueueView subscribes to for rebuilding its rows.
 */
using System;
using Com.Albetro.Cod.Protocol;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Res;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.View.World;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using CustomAssets.Scripts.ModelView.Ui.BuildingQueueView;
using CustomAssets.Scripts.View.Ui.BuildingQueueView;
using Google.Protobuf.Collections;

namespace CustomAssets.Scripts.View.Ui.BuildingQueueView
{
    /// <summary>
    /// 建筑队列CellView
    /// </summary>
    public class BuildingQueueCell : MonoBehaviour
    {
        /// <summary>
        /// A static event shared by all cells. No code in this class raises it.
        /// </summary>
        public static Action OnRefreshClick;

        [SerializeField]
        protected InputField NameTxt;

        [SerializeField]
        protected Text DesTxt;

        [SerializeField]
        protected Image Icon;

        [SerializeField]
        protected Button ShareBtn;

        [SerializeField]
        protected Button DeleteBtn;

        [SerializeField]
        protected Text PointX;

        [SerializeField]
        protected Text Point;

        [SerializeField]
        protected Button GoToBtn;


        public void SetData(CollectionMarkInfo info)
        {
        }
    }
}
