/*
 * Builds the handbook's rows once in Start: one row is cloned from the Rect template for each
 * table row, sorted by Sort, and labelled with its localized name. A click packs the row's config,
 * the player's outbuilding of that config id and its localized description into an AncillaryData,
 * then opens the make window with it.
 */
using System.Linq;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.View.UiManager;
using CustomAssets.Scripts.ModelView.Ui.BuildingListView;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.BuildingListView
{
    /// <summary>
    /// The outbuildings' handbook: a row for each outbuilding of the table, in its sort order, that opens its make
    /// window.
    /// </summary>
    public class AncillaryHandbookView : Window<AncillaryHandbookModelView>
    {
        [SerializeField] protected Button CloseBtn;
        [SerializeField] protected ScrollRect Scroll;
        /// <summary>
        /// The row template; each clone is added as the scroll content's last child.
        /// </summary>
        [SerializeField] protected Button Rect;

        private void Start()
        {
            CloseBtn.onClick.AddListener(() => Close());
            foreach (var data in GdsManager.Instance.GetGds<GdsOutbuildings>().GetAllItem().Values.OrderBy(o => o.Sort))
            {
                var row = Utility.AddChildAsLastSibling(Rect, Scroll.content);
                row.GetComponentInChildren<Text>().text = LangUtil.GetString(data.Name);
                // data is a fresh variable in each iteration, so each listener keeps its own row.
                row.onClick.AddListener(() => OnRowClick(data));
            }
        }

        /// <summary>
        /// Nothing to redo here: the rows come from the table and are built once.
        /// </summary>
        protected override void Refresh(object dataChangedInfos = null)
        {
        }

        private static void OnRowClick(Outbuildings data)
        {
            var ancillary = new AncillaryData
            {
                Data = data,
                Info = PlayerModel.PlayerData.GetOutBuildingInfoByCfgId(data.Id),
                FuncDes = LangUtil.GetString(data.Description)
            };
            Utility.UtilityStartCoroutine(CODWindowManager.Instance.OpenWindow("AncillaryMakeView", ancillary, WindowLayer.Window, WindowAni.DefaultOpen));
        }
    }
}
