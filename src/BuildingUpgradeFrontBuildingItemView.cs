/*
 * Shows one prerequisite building for an upgrade: its name with the required level, a coloured
 * status line, an icon, and either a check mark when the requirement is met or a jump button when
 * it is not. ViewBase calls Refresh, which redraws everything from the model view. The jump button
 * either opens the building list for the required config id or posts the model view to
 * BuildingDetailUpgradeBox.JumpAction, depending on whether FrontBuildingBaseModelView is set.
 */
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.ModelView.Building;

using Assets.CustomAssets.Scripts.View.UiManager;

using Assets.CustomAssets.Scripts.Foundation.Common;

using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.View.Ui.BuildingListView;

using UnityEngine;
using UnityEngine.UI;

using UFramework;

/// <summary>
/// 建筑升级前置条件条目视图
/// </summary>
public class BuildingUpgradeFrontBuildingItemView : ViewBase<BuildingUpgradeFrontBuildingItemModelView>
{
    #region 字段

    //跳转建筑按钮
    [SerializeField] protected Button GotoButton;

    //建筑名字文本
    [SerializeField] protected Text BuildingNameText;

    //建筑是否已经达成的图片
    [SerializeField] protected GameObject BuildingCheckMarkImage;

    //建筑状态行图片
    [SerializeField] protected Image BuildingStateLineImage;

    //建筑图标
    [SerializeField] protected Image BuildingIconImage;

    #endregion


    #region 方法

    /// <summary>
    /// 重新加载数据
    /// </summary>
    /// <param name="dataChangedInfos"></param>
    protected override void Refresh(object dataChangedInfos = null)
    {
        RefreshItem();
    }

    /// <summary>
    /// 在激活时调用
    /// </summary>
    protected void OnEnable()
    {
        // Paired with the removal in OnDisable, so disabling and re-enabling the item never leaves
        // two click handlers on the button.
        GotoButton.onClick.AddListener(OnGotoButtonClick);
    }

    /// <summary>
    /// 在禁用时调用
    /// </summary>
    protected void OnDisable()
    {
        GotoButton.onClick.RemoveListener(OnGotoButtonClick);
    }

    /// <summary>
    /// 跳转按钮的点击
    /// </summary>
    private void OnGotoButtonClick()
    {
        // A null base model view opens the building list with the required config id. Otherwise
        // the existing model view is posted to the jump action.
        if (ModelView.FrontBuildingBaseModelView == null)
        {
            CODWindowManager.Instance.Open(UiViewEnum.BuildingListView, ModelView.FrontBuildingCfgId);
        }
        else
        {
            Utility.SafePostEvent(BuildingDetailUpgradeBox.JumpAction,ModelView.FrontBuildingBaseModelView);
        }
    }

    /// <summary>
    /// 刷新建筑图标和跳转按钮状态
    /// </summary>
    private void RefreshItem()
    {
        //根据是否达成条件来设置文本颜色和进度
        if (!ModelView.FrontBuildingIsOk)
        {
            // When the requirement is not met, the name and level are wrapped in a red rich-text
            // tag and the status line is painted the same red.
            BuildingNameText.text = "<color=#ff0000>" + ModelView.BuildingName + "  Lv." + ModelView.FrontBuildingNeedLevel + "</color>";
            BuildingStateLineImage.color = Color.red;
        }
        else
        {
            BuildingNameText.text = "<color=#87D25AFF>" + ModelView.BuildingName + "  Lv." + ModelView.FrontBuildingNeedLevel + "</color>";
            BuildingStateLineImage.color = new Color(0.5294118f, 0.8235294f, 0.3529412f); // 87d25a
        }

        //设置前置建筑跳转按钮图片组件的可用性
        GotoButton.gameObject.SetActive(!ModelView.FrontBuildingIsOk);

        //设置前置建筑完成组件的可用性
        BuildingCheckMarkImage.SetActive(ModelView.FrontBuildingIsOk);

        //显示建筑图标

        var info = GdsManager.Instance.GetGds<GdsBuildingLevel>().GetItemById(ModelView.FrontBuildingCfgId, ModelView.FrontBuildingNeedLevel);
        // The icon comes from the level config row for the required level. If no row exists, the
        // previous sprite stays in place.
        if (info != null)
        {
            BuildingIconImage.sprite = CODUtil.GetSpriteByName(info.Icon);
        }
    }
    #endregion
}
