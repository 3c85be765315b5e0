/*
 * Drives the building menu shown on the player's own city, using three buttons. They open the
 * commander view, enter the city scene, and run a city-buff action that only shows an
 * "unavailable" float tip.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.Building;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Model.Tip;
using Assets.CustomAssets.Scripts.View.UiManager;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.View.Ui.World.Delegate
{
    class BuildingMenuDelegateMyself : BuildingMenuDelegate
    {


        public BuildingMenuDelegateMyself(BuildingMenu owner) : base(owner) { }

        public override void Setup()
        {
            base.Setup();
            VarDelegate.SetButtonImg(0, "icon_instruction");
            VarDelegate.SetButtonText(0, 50505);
            VarDelegate.SetButtonImg(1, "icon_enter");
            VarDelegate.SetButtonText(1, 50507);

            VarDelegate.SetButtonImg(2, "icon_city_gain");
            VarDelegate.SetButtonText(2, 50508);

        }

        public override void OnBtn0Click()
        {
            Debug.Log("OnInfoClick myself details Btn in " + this);
            // Null is passed as the window data, so the commander view opens without a point
            // argument; the menu is closed afterwards.
            CODWindowManager.Instance.Open(UiViewEnum.CommanderView, null, WindowLayer.Window, WindowAni.DefaultOpen);
            VarDelegate.Close();
        }

        public override void OnBtn1Click()
        {
            Debug.Log("OnAttackClick EnterCity Btn in " + this);
            // The owner is set before LoadScene is called, so the city model already names the
            // local player when the scene load starts.
            CityModel.Instance.SetCityOwner(PlayerModel.PlayerData.Id);

            Singleton<SceneLoadManager>.Instance.LoadScene(SceneStateEnum.CitySceneEnter);
            VarDelegate.Close();
        }

        public override void OnBtn2Click()
        {
            Debug.Log("OnDetectClick BUFF Btn in " + this);
            // Unlike buttons 0 and 1, this leaves the menu open.
            MessageBoxManager.ShowFloatTip(LangUtil.GetString("IDS_Error_Unavailable"));


        }


    }
}
