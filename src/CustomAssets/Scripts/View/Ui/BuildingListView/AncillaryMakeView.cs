/*
 * Shows one outbuilding from the AncillaryData the handbook passes in and sends make or break down
 * requests for one unit. Each click sends its notify and then calls Refresh. Refresh looks up the
 * player's outbuilding of that config id again, stores it back in the data, and redraws the name,
 * description, count, material held, cost and gain.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.NetManager;
using Assets.CustomAssets.Scripts.Model.Player;
using Com.Albetro.Cod.Protocol;
using CustomAssets.Scripts.ModelView.Ui.BuildingListView;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.BuildingListView
{
    /// <summary>
    /// One outbuilding from the handbook: what it does, how many the player holds, and the material that making one
    /// costs and breaking one down gives back; make and break down do one at a time.
    /// </summary>
    public class AncillaryMakeView : Window<AncillaryMakeModelView>
    {
        [SerializeField] protected Button CloseBtn;
        [SerializeField] protected Text NameTxt;
        [SerializeField] protected Text DescTxt;
        [SerializeField] protected Text CountTxt;
        [SerializeField] protected Text MaterialTxt;
        [SerializeField] protected Text CostTxt;
        [SerializeField] protected Text GainTxt;
        [SerializeField] protected Button MakeBtn;
        [SerializeField] protected Button BreakdownBtn;

        private void Start()
        {
            CloseBtn.onClick.AddListener(() => Close());
            MakeBtn.onClick.AddListener(OnMakeClick);
            BreakdownBtn.onClick.AddListener(OnBreakdownClick);
        }

        private void OnMakeClick()
        {
            // Sends the config id with a count of one.
            PlayerNetManager.NotifyOutBuildingMixture(ModelView.CurrentData.Data.Id, 1);
            Refresh();
        }

        private void OnBreakdownClick()
        {
            // Breaking down needs an owned outbuilding's UId; without one nothing is sent, but the
            // view still refreshes.
            if (ModelView.CurrentData.Info != null)
            {
                PlayerNetManager.NotifyOutBuildingBreakdown(ModelView.CurrentData.Info.UId, 1);
            }
            Refresh();
        }

        protected override void Refresh(object dataChangedInfos = null)
        {
            var data = ModelView.CurrentData;
            // Stored back so that a later break down uses the instance found now.
            data.Info = PlayerModel.PlayerData.GetOutBuildingInfoByCfgId(data.Data.Id);
            NameTxt.text = LangUtil.GetString(data.Data.Name);
            DescTxt.text = data.FuncDes;
            CountTxt.text = PlayerModel.PlayerData.GetOutBuildingCountByCfgId(data.Data.Id).ToString();
            // Material held comes from the player's resource totals, not from this outbuilding's
            // row.
            MaterialTxt.text = PlayerModel.PlayerData.GetAllResourceByResourceType(ResourceType.Material).ToString();
            CostTxt.text = data.Data.MaterialCost.ToString();
            GainTxt.text = data.Data.MaterialGain.ToString();
        }
    }
}
