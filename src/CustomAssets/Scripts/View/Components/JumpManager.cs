/*
 * Turns a jump request, given as an int id or a JumpType with a string, an int and a popup flag,
 * into opening a UI window or loading a scene. JumpRect supplies these values from its serialized
 * fields on a button click. Jumps that act on the city first load the city scene when the current
 * scene name is not "CityScene", and then do their work in the load callback. OpenUiAction and
 * UpgradeBuildByPriority pick and select a building model and can move the camera focus onto it.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.ModelView.Building;
using Assets.CustomAssets.Scripts.View.CameraView;
using Assets.CustomAssets.Scripts.View.Ui.Home;
using Assets.CustomAssets.Scripts.View.Ui.PveHomeNewView;
using Assets.CustomAssets.Scripts.View.UiManager;
using Com.Albetro.Cod.Protocol;
using System;
using UnityEngine;

namespace CustomAssets.Scripts.View.Components
{
    /// <summary>
    /// 跳转功能
    /// </summary>
    public class JumpManager : Singleton<JumpManager>
    {
        /// <summary>
        /// 调用跳转
        /// </summary>
        /// <param name="id"></param>
        public void Jump(int id = 1, string param1 = "",int param2 = -1,bool ispup = false)
        {
            // The int is cast without a check. Ids outside 1 to 4 reach the default case and do
            // nothing.
            JumpType jt = (JumpType)id;
            Jump(jt, param1, param2, ispup);
        }

        /// <summary>
        /// 调用跳转
        /// </summary>
        /// <param name="jt"></param>
        public void Jump(JumpType jt = JumpType.OpenUi, string param1 = "", int param2 = -1, bool ispup = false)
        {
            switch (jt)
            {
                case JumpType.OpenUi:
                    // With no window name, the OpenUi jump goes to the city, closes the task view
                    // and selects the building that UpgradeBuildByPriority chooses.
                    if(param1 == string.Empty)
                    {
                        if (SceneLoadManager.Instance.CurrentSceneName != "CityScene")
                        {
                            SceneLoadManager.Instance.LoadScene(SceneStateEnum.CitySceneEnter, (sceneName) =>
                            {
                                // This runs after the scene has loaded and looks up the first
                                // PveHomeNewView found in the loaded scene.
                                UnityEngine.Object.FindObjectOfType<PveHomeNewView>().SetPveNewHomeAnimatorOpen(true);
                                CODWindowManager.Instance.CloseWindow(UiViewEnum.TaskView);
                                UpgradeBuildByPriority();
                            }, string.Empty);
                        }
                        else
                        {
                            CODWindowManager.Instance.CloseWindow(UiViewEnum.TaskView);
                            UpgradeBuildByPriority();
                        }
                    }
                    else
                    {
                        // param1 must exactly match a UiViewEnum member name, because Enum.Parse
                        // throws on any other text.
                        UiViewEnum windowType = (UiViewEnum)Enum.Parse(typeof(UiViewEnum), param1);
                        // ispup only chooses the layer: Popup when true, Window when false.
                        if (ispup)
                        {
                            CODWindowManager.Instance.Open(windowType, null, WindowLayer.Popup, WindowAni.DefaultOpen);
                        }
                        else
                        {
                            CODWindowManager.Instance.Open(windowType, null, WindowLayer.Window, WindowAni.DefaultOpen);
                        }
    
                    }
   
                    break;
                case JumpType.EarthScene:
                    SceneLoadManager.Instance.LoadScene(SceneStateEnum.EarthEnter);
                    break;
                case JumpType.HeroScene:
                    CODWindowManager.Instance.Open(UiViewEnum.HeroSelectView, null, WindowLayer.Window, WindowAni.DefaultOpen);
                    break;
                case JumpType.OpenUiWithParam:
                    if (SceneLoadManager.Instance.CurrentSceneName != "CityScene")
                    {
                        SceneLoadManager.Instance.LoadScene(SceneStateEnum.CitySceneEnter, (sceneName) =>
                        {
                            // The building action is applied before the home animator is opened,
                            // which is the reverse of the order in the OpenUi callback.
                            OpenUiAction(param1, param2);
                            UnityEngine.Object.FindObjectOfType<PveHomeNewView>().SetPveNewHomeAnimatorOpen(true);
                        }, string.Empty);
                    }
                    else
                    {
                        OpenUiAction(param1, param2);
                    }
                    break;
                default:
                    break;
            }          
        }

        public void OpenUiAction(string param1,int param2)
        {
            // -1 is the default here and is also the value JumpRect sends when its Param2 text is
            // not an integer, so such jumps are logged and ignored.
            if (param2 == -1)
            {
                EDebug.Log("Param2 Is Wrong!!!!");
                return;
            }
            switch (param1)
            {
                case "BuildingListView":
                    // param2 is passed as the window's open argument.
                    CODWindowManager.Instance.Open(UiViewEnum.BuildingListView, param2, WindowLayer.Window, WindowAni.DefaultOpen);
                    break;
                // An empty name means param2 is used as a building type id. If CityModelView
                // returns a building for it, that building is selected and the task view is
                // closed. Otherwise the building list opens with param2.
                case "":
                    BuildingBaseModelView tempBase = CityModelView.GetMaxLevelBuildingBaseModelViewByTypeId(param2);
                    if (tempBase != null)
                    {
                        tempBase.SetSelect(true);
                        CODWindowManager.Instance.CloseWindow(UiViewEnum.TaskView);
                    }
                    else
                    {
                        CODWindowManager.Instance.Open(UiViewEnum.BuildingListView, param2, WindowLayer.Window, WindowAni.DefaultOpen);
                    }
                    break;
                // Any other window name is ignored without a log.
                default:
                    break;
            }
        }
        /// <summary>
        /// 跳转升级建造物建筑
        /// </summary>
        public void UpgradeBuildByPriority()
        {
            // A new BuildQueueHomeView is constructed only to ask it which building, from the
            // current player data, should be upgraded next.
            BuildQueueHomeView bq = new BuildQueueHomeView();
            BuildingInfo bf = bq.GetNeedUpdateBuildingUidByPriority(PlayerModel.PlayerData);

            // A TypeId of 0 is treated as no building to upgrade, so nothing is selected.
            if (bf.TypeId != 0)
            {
                BuildingBaseModelView tempModel = CityModelView.GetBuildingBaseModelViewByUId(bf.BuildingId);
                if (tempModel != null)
                {
                    tempModel.SetSelect(true);
                    // The model's local position is reset to its MovingXCoord and MovingYCoord on
                    // the x and z axes, with y set to 0, before its world position is used for the
                    // camera.
                    tempModel.transform.localPosition = new Vector3(tempModel.MovingXCoord, 0, tempModel.MovingYCoord);
                    // The focus point is offset by half the width on x and minus half the height
                    // on z. For example, a position of (10,0,10) with width 4 and height 2 gives
                    // (12,0,9).
                    CameraHeightChangeController.SetFocusObj(tempModel.transform.position + new Vector3(tempModel.Width/2,0,-tempModel.Height/2));
                }
            }
        }
    }
}
