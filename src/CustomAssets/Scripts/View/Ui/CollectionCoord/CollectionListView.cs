/*
 * A window that lists the player's saved bookmarks filtered by category. Three toggles set
 * CurListType to Preference, Ally or Enemy. UpdateList rebuilds the rows from
 * PlayerModel.PlayerData.CollectionCoordMarkList, keeping only records of that type, and each row
 * is a clone of the Rect template given its record through SetData. The list also rebuilds when
 * any CollectionCell raises OnRefreshClick after a delete while the window is enabled.
 */
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.UI;
using UnityEngine;
using UnityEngine.UI;
using UFramework;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Com.Albetro.Cod.Protocol;
using Google.Protobuf.Collections;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.View.Components;
using Assets.CustomAssets.Scripts.View.Ui.CollectionCoord;
using CustomAssets.Scripts.View.Components;

namespace CustomAssets.Scripts.View.Ui.CollectionCoord
{
    using System;
    using CollectionCoord = global::CustomAssets.Scripts.ModelView.Ui.CollectionCoord.CollectionListModelView;

    /// <summary>
    /// 收藏列表界面
    /// </summary>
    public class CollectionListView : Window<CollectionCoord>
    {
        [SerializeField]
        protected Button CloseBtn;



        [SerializeField]
        protected CodToggle Tog1;
        [SerializeField]
        protected CodToggle Tog2;
        [SerializeField]
        protected CodToggle Tog3;


        [SerializeField]
        protected ScrollRect Scroll;

        [SerializeField]
        protected Assets.CustomAssets.Scripts.View.Ui.CollectionCoord.CollectionCell Rect;

        /// <summary>
        /// Holds only the clones made by UpdateList, so destroying them never touches the template.
        /// </summary>
        List<Assets.CustomAssets.Scripts.View.Ui.CollectionCoord.CollectionCell> _list = new List<CollectionCell>();

        /// <summary>
        /// The filter UpdateList applies. Start sets it to Preference before the first build.
        /// </summary>
        CollectionMarkInfo.Types.CollectionMarkType CurListType;

        #region Unity callback


        /// <summary>
        /// Paired with OnDisable so the static event never calls a disabled or destroyed window.
        /// </summary>
        void OnEnable()
        {
            CollectionCell.OnRefreshClick += OnRefreshclick;
        }

        void OnDisable()
        {
            CollectionCell.OnRefreshClick -= OnRefreshclick;
        }

        void OnRefreshclick()
        {
            UpdateList();
        }

        void Start()
        {
            CloseBtn.onClick.AddListener(OnBackClick);
            // Assigned with = rather than +=, so this handler replaces any earlier one on each
            // toggle.
            Tog1.onValueChanged = OnTogValeChange;
            Tog2.onValueChanged = OnTogValeChange;
            Tog3.onValueChanged = OnTogValeChange;

            CurListType = CollectionMarkInfo.Types.CollectionMarkType.Preference;
            UpdateList();

            
        }

        void OnBackClick()
        {
            Close(WindowAni.CloseAniNone);
        }
        #endregion

        void OnTogValeChange(bool obj)
        {
            // The off event is ignored, so only a toggle turning on changes the filter and
            // rebuilds the list.
            if (!obj)
            {
                return;
            }

            // The checks run in order, so when several toggles are on the last one wins. For
            // example, Tog1 and Tog3 both on gives Enemy.
            if (Tog1.IsOn)
            {
                CurListType = CollectionMarkInfo.Types.CollectionMarkType.Preference;
            }

            if (Tog2.IsOn)
            {
                CurListType = CollectionMarkInfo.Types.CollectionMarkType.Ally;
            }

            if (Tog3.IsOn)
            {
                CurListType = CollectionMarkInfo.Types.CollectionMarkType.Enemy;
            }

            UpdateList();
        }

        void UpdateList()
        {
            // Destroy takes effect at the end of the frame, but the list is cleared at once, so
            // the old rows are never reused.
            foreach (CollectionCell cell in _list)
            {
                GameObject.Destroy(cell.gameObject);
            }

            _list.Clear();

            RepeatedField<CollectionMarkInfo> listItems = PlayerModel.PlayerData.CollectionCoordMarkList; 

            for (int i = 0; i < listItems.Count; i++)
            {
                CollectionMarkInfo info = listItems[i];
                // Records of other types are skipped, so an empty list or one with no match leaves
                // the scroll view empty.
                if (info.Type != CurListType)
                {
                    continue;
                }
                var item = Utility.AddChildAsLastSibling<CollectionCell>(Rect, Scroll.content, null);
                item.SetData(info);
                _list.Add(item);

            }
        }


        RepeatedField<CollectionMarkInfo> getTestListInfo()
        {
            RepeatedField<CollectionMarkInfo> listInfo = new RepeatedField<CollectionMarkInfo>();

            for (int i = 0; i < 6; ++i)
            {
                CollectionMarkInfo info = new CollectionMarkInfo();
                info.Coord = new TileCoordinate();
                info.Name = "wahah";
                info.Coord.X = 23;
                info.Coord.Z = 100;
                info.Tiletype = 1;
                info.Level = 4;

                info.Tiletype = 1;
                listInfo.Add(info);
            }

            return listInfo;
        }


        protected override void Refresh(object dataChangedInfos = null)
        {
        }
    }
}
