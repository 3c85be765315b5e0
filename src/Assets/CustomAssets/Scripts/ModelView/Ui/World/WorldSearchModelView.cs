using System.Collections.Generic;
using System.Linq;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using Com.Albetro.Cod.Protocol;

namespace Assets.CustomAssets.Scripts.ModelView.Ui.World
{
    /// <summary>
    /// The search window's tab and the highest level it can search on each: monsters up to the
    /// player's monster level, resource fields up to the highest level of that resource's fields.
    /// </summary>
    public class WorldSearchModelView : WindowModelViewBase
    {
        public int CurrentTab;

        public int MaxMonsterLevel;

        public Dictionary<ResourceType, int> ResMaxLevel = new Dictionary<ResourceType, int>();

        public override void SetData(object param)
        {
            base.SetData(param);
            MaxMonsterLevel = PlayerModel.PlayerData.CurrentMonsterLevel;
            var fields = GdsManager.Instance.GetGds<GdsResourceField>().GetAllItem().Values;
            foreach (var type in new[] { ResourceType.Can, ResourceType.Steel, ResourceType.Oil, ResourceType.Tombarthite })
            {
                ResMaxLevel[type] = fields.Where(field => field.ResourceType == (int)type).Select(field => field.Level).DefaultIfEmpty(0).Max();
            }
            SetTab((int)param);
        }

        public void SetTab(int tab)
        {
            CurrentTab = tab;
            SafePostDataChangeEvent();
        }
    }
}
