/*
 * A window that lists building queue rows inside a scroll view. Each UpdateList call destroys the
 * cells it made before and clones the Rect template twice under Scroll.content, so the list always
 * shows two rows. It rebuilds on Start and whenever BuildingQueueCell.OnRefreshClick fires while
 * the window is enabled.
 */
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.UI;
using UnityEngine;
using UnityEngine.UI;
using UFramework;
using Assets.CustomAssets.Scripts.Model.ClientSync;

namespace CustomAssets.Scripts.View.Ui.BuildingQueueView
{
    using CustomAssets.Scripts.ModelView.Ui.BuildingQueueView;

    /// <summary>
    /// 建筑队列界面
    /// </summary>
    public class BuildingQueueView : Window<BuildingQueueModelView>
    {
        [SerializeField]
        protected Button CloseBtn;

        [SerializeField]
        protected ScrollRect Scroll;

        /// <summary>
        /// The template cloned for each row. It is not added to _list, so UpdateList never destroys
        /// it.
        /// </summary>
        [SerializeField]
        protected BuildingQueueCell Rect;

        private List<BuildingQueueCell> _list = new List<BuildingQueueCell>();

        #region Unity callback

        /// <summary>
        /// Subscribing here and unsubscribing in OnDisable keeps the static event from calling a
        /// disabled or destroyed window.
        /// </summary>
        void OnEnable()
        {
            BuildingQueueCell.OnRefreshClick += OnRefreshclick;
        }

        void OnDisable()
        {
            BuildingQueueCell.OnRefreshClick -= OnRefreshclick;
        }

        void OnRefreshclick()
        {
            UpdateList();
        }

        void Start()
        {
            CloseBtn.onClick.AddListener(OnBackClick);
            
            UpdateList();
        }

        void OnBackClick()
        {
            Close(WindowAni.CloseAniNone);
        }
        #endregion 

        void OnTogValeChange(bool obj)
        {
            if (!obj)
            {
                return;
            }
            UpdateList();
        }

        void UpdateList()
        {
            foreach (BuildingQueueCell cell in _list)
            {
                Destroy(cell.gameObject);
            }

            _list.Clear();

            // The row count is fixed at two, and no model data is read.
            for (int i = 0; i < 2; i++)
            {
                var item = Utility.AddChildAsLastSibling<BuildingQueueCell>(Rect, Scroll.content, null);
                _list.Add(item);
            }
        }

        protected override void Refresh(object dataChangedInfos = null)
        {
        }
    }
}
