/*
 * Lists decoration buildings in a scroll view, either every decoration from the building table
 * filtered by category or those in the player's decoration backpack. Each tab handler clears the
 * spawned rows and rebuilds the list from the BuildingRect template. The All list is rebuilt on
 * every enable, and on first enable this happens before Start wires the tab handlers.
 */
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using UnityEngine;

namespace CustomAssets.Scripts.View.Ui.BuildingListView
{
    using Components = CustomAssets.Scripts.View.Components;
    public class BuildingListDecorateView : MonoBehaviour
    {
        [SerializeField]
        protected Components.CodToggle AllTog;
        [SerializeField]
        protected Components.CodToggle BackpackTog;
        [SerializeField]
        protected Components.CodToggle Type1Tog;
        [SerializeField]
        protected Components.CodToggle Type2Tog;
        [SerializeField]
        protected Components.CodToggle Type3Tog;
        [SerializeField]
        protected Components.CodToggle Type4Tog;
        [SerializeField]
        protected UnityEngine.UI.ScrollRect Scroll;

        [SerializeField]
        protected BuildingRect Rect;


        /// <summary>
        /// Rows spawned under Scroll.content; Clear destroys them before each rebuild.
        /// </summary>
        private readonly List<BuildingRect> _list = new List<BuildingRect>();

        private void OnEnable()
        {
            // On first enable this runs before Start, so the All list exists before any toggle
            // handler is assigned.
            OnAllSelect(true);
        }

        private void Start()
        {
            // Handlers are assigned with =, which replaces any delegate already on the toggles
            // instead of adding to it.
            AllTog.onValueChanged = OnAllSelect;
            BackpackTog.onValueChanged = OnBackpackSelect;
            Type1Tog.onValueChanged = OnType1Select;
            Type2Tog.onValueChanged = OnType2Select;
            Type3Tog.onValueChanged = OnType3Select;
            Type4Tog.onValueChanged = OnType4Select;

            // The red point is set once here, from whether the backpack dictionary has any
            // entries, and this class does not update it later.
            BackpackTog.SetRedPoint(Assets.CustomAssets.Scripts.Model.Player.PlayerModel.PlayerData.PackageDecorationBuildingDic.Count > 0);
        }

        private void OnType1Select(bool obj)
        {
            ShowType(1);
        }
        private void OnType2Select(bool obj)
        {
            ShowType(2);
        }
        private void OnType3Select(bool obj)
        {
            ShowType(3);
        }
        private void OnType4Select(bool obj)
        {
            ShowType(4);
        }
        private void OnBackpackSelect(bool obj)
        {
            Clear();
            // Backpack rows get the dictionary's values, whereas ShowType passes each record's
            // TypeId.
            var curDic = Assets.CustomAssets.Scripts.Model.Player.PlayerModel.PlayerData.PackageDecorationBuildingDic;
            foreach (var item in curDic)
            {
                BuildingRect rect = Utility.AddChildAsLastSibling(Rect, Scroll.content);
                rect.SetData(item.Value);
                _list.Add(rect);
            }


        }
        private void OnAllSelect(bool obj)
        {
            ShowType(0);
        }

        private void ShowType(int typeid)
        {
            Clear();
            var curList = Assets.CustomAssets.Scripts.Model.ClientSync.Gds.GdsManager.Instance.GetGds<Assets.CustomAssets.Scripts.Model.ClientSync.Gds.GdsBuildingBasic>().GetAllDecorates();
            foreach (var item in curList)
            {
                // typeid 0 means no filter; 1 to 4 keep only decorations whose Decoration field
                // equals it.
                if (typeid != 0 && item.Decoration != typeid)
                {
                    continue;
                }

                BuildingRect rect = Utility.AddChildAsLastSibling(Rect, Scroll.content);
                rect.SetData(item.TypeId);
                _list.Add(rect);
            }

        }


        private void Clear()
        {
            foreach (var item in _list)
            {
                Destroy(item.gameObject);
            }

            _list.Clear();
        }
    }
}
