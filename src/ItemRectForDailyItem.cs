/*
 * Item cell for daily and task lists that adds two buttons to ItemRect. The daily button raises
 * the static OnItemClick with the tag set by SetTag. The info button opens the task item info
 * popup with the (id, count) pair stored by SetDataAsTaskItemInfo, so that method must run before
 * a click can show the right item. Start also hides the inherited new marker.
 */
using System;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.View.UiManager;
using CustomAssets.Scripts.View.Ui.BackPackView;
using Com.Albetro.Cod.Protocol;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

public class ItemRectForDailyItem : ItemRect
{

    [SerializeField] protected Button DailyItemBtn;
    [SerializeField] protected Button TaskItemInfoBtn;
    
    /// <summary>
    /// Static, so one subscriber list is shared by every cell; the int passed is the clicked cell's
    /// tag.
    /// </summary>
    public static Action<int> OnItemClick;

    /// <summary>
    /// Key is the item id and value the count; it stays (0, 0) until SetDataAsTaskItemInfo runs.
    /// </summary>
    private KeyValuePair<int, int> _currentTaskRect;
    private int _tag;
    
    public KeyValuePair<int, int> CurrentRect
    {
        get { return _currentTaskRect; }
    }
    
    void Start()
    {
        // Either button may be missing from a prefab, so each listener is added only when
        // assigned.
        if (DailyItemBtn != null)
        {
            DailyItemBtn.onClick.AddListener(OnBtnClick);
        }
        if (TaskItemInfoBtn != null)
        {
            TaskItemInfoBtn.onClick.AddListener(OnTaskBtnClick);
        }

        if (NewImg != null)
        {
            NewImg.gameObject.SetActive(false);
        }
    }
    
    private void OnBtnClick()
    {
        Utility.SafePostEvent(OnItemClick, _tag);
    }
    
    public void OnTaskBtnClick()
    {
        CODWindowManager.Instance.Open(UiViewEnum.TaskItemInfoView, _currentTaskRect, WindowLayer.Popup, WindowAni.DefaultOpen);
    }

    public void SetDataAsTaskItemInfo(int id, int count)
    {
        SetItemId(id);
        SetNum(count);

        _currentTaskRect = new KeyValuePair<int, int>(id, count);
    }
    
    public void SetTag(int index)
    {
        _tag = index;
    }
}
