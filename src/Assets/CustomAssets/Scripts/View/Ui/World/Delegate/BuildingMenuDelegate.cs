/*
 * Defines the per-menu-type behaviour behind BuildingMenu. Each delegate labels the current circle
 * buttons in Setup through the owner's SetButtonImg and SetButtonText and handles button indices 0
 * to 3 through its OnBtnNClick methods. The base class supplies defaults, where button 2 attacks
 * and the others only log, along with shared attack and commander-detail actions.
 * BuildingMenuDelegateMarch adds actions on the march stored in MenuParam. BuildingMenu creates
 * and caches the instances, so one delegate serves every later opening of the same menu type.
 */
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Model.Tip;
using Assets.CustomAssets.Scripts.Model.World;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.ModelView.Ui.World;
using CustomAssets.Scripts.ModelView.Ui;
using MoveCityModelView = CustomAssets.Scripts.ModelView.Ui.MoveCityModelView;
using Assets.CustomAssets.Scripts.View.UiManager;
using Assets.CustomAssets.Scripts.View.World;
using CustomAssets.Scripts.View.Ui.InnerCity;
using Com.Albetro.Cod.Protocol;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.View.Ui.World.Delegate
{
    class BuildingMenuDelegate
    {
        /// <summary>
        /// The owning menu, used to set buttons, read its ModelView and close it.
        /// </summary>
        protected BuildingMenu VarDelegate;
        public BuildingMenuDelegate(BuildingMenu menuOwner)
        {
            VarDelegate = menuOwner;
        }

        public virtual void Setup()
        {

        }

        public virtual void OnDisable()
        {

        }

        public virtual void OnBtn0Click()
        {
            Debug.Log("子类复写OnInfoClick;" + this);
        }

        public virtual void OnBtn1Click()
        {
            Debug.Log("子类复写OnSignClick;" + this);
        }

        /// <summary>
        /// By default button 2 runs the common attack, so any subclass that doesn't override it
        /// attacks on the third button.
        /// </summary>
        public virtual void OnBtn2Click()
        {

            CommonAttack();
        }

        public virtual void OnBtn3Click()
        {
            Debug.Log("子类复写OnDetectClick;" + this);
        }

        /// <summary>
        /// Closes all windows, marks the next formation as an attack, loads the PvP formation scene
        /// and closes the owning menu without animation.
        /// </summary>
        protected void CommonAttack()
        {
            CODWindowManager.Instance.CloseAll();
            PlayerModel.PlayerData.BattleFormationType = FormationType.Attack;
            Singleton<SceneLoadManager>.Instance.LoadScene(SceneStateEnum.PvpFormationEnter);
            VarDelegate.Close(WindowAni.CloseAniNone, null); 
        }

        /// <summary>
        /// Logs the press and shows the unavailable-feature tip.
        /// </summary>
        protected void CommonCommanderDetail()
        {
            Debug.Log("CommonCommanderDetail  Btn in " + this);
            MessageBoxManager.ShowFloatTip(LangUtil.GetString("IDS_Error_Unavailable"));
        }

 

    }

    class BuildingMenuDelegateEnemy : BuildingMenuDelegate
    {
        public BuildingMenuDelegateEnemy(BuildingMenu owner) : base(owner)
        {

        }

        /// <summary>
        /// Sets three buttons: spy, attack and commander details. The numbers are text ids passed
        /// to SetButtonText.
        /// </summary>
        public override void Setup()
        {
            base.Setup();
            VarDelegate.SetButtonImg(0, "icon_spy");
            VarDelegate.SetButtonText(0, 50504);

            VarDelegate.SetButtonImg(1, "icon_attack");
            VarDelegate.SetButtonText(1, 50503);
  
            VarDelegate.SetButtonImg(2, "icon_comander_details");
            VarDelegate.SetButtonText(2, 50505);

            if(VarDelegate.ModelView.Wpoint.MonsterData == null)
            {
                return;
            }
        }

        /// <summary>
        /// Opens the detect window for the tapped world point, then closes the building menu
        /// through the window manager.
        /// </summary>
        public override void OnBtn0Click()
        {
            Debug.Log("OnInfoClick investigation Btn in " + this);
            //进入一个【侦查窗口】，上面有链接跳入战争战报的【侦查】标签页
            CODWindowManager.Instance.Open(UiViewEnum.DetectView, VarDelegate.ModelView.Wpoint, WindowLayer.Popup, WindowAni.DefaultOpen);
            CODWindowManager.Instance.CloseWindow(UiViewEnum.BuildingMenu);
        }

        public override void OnBtn1Click()
        {
            CommonAttack();
        }

        public override void OnBtn2Click()
        {
            CommonCommanderDetail();
        }
    }

    class BuildingMenuDelegateLandCommon : BuildingMenuDelegate
    {
        public BuildingMenuDelegateLandCommon(BuildingMenu owner) : base(owner)
        {

        }

        public override void Setup()
        {
            base.Setup();

            VarDelegate.SetButtonImg(0, "icon_moving_city");
            VarDelegate.SetButtonText(0, 50501);
        }

        /// <summary>
        /// If the move-city window isn't already open, this instantiates the headquarters prefab
        /// from MenuParam, initialises it with MenuParam.mp and passes it to MoveCityView under key
        /// 0. It also records the tapped coordinate as the selected one, and the menu closes in
        /// either case.
        /// </summary>
        public override void OnBtn0Click()
        {
            if (!CODWindowManager.Instance.CheckOpenWindow(UiViewEnum.MoveCityView))
            {
                var para = new MoveCityModelView.MoveCityParam();

                var cityDict = new Dictionary<int, GameObject>();


                var pCity = GameObject.Instantiate<GameObject>(VarDelegate.ModelView.MenuParam.HeadquaterPrefab);
                var cityView = pCity.GetComponent<UserBuildingView>();
                cityView.Init(VarDelegate.ModelView.MenuParam.mp);

                cityDict[0] = pCity;
                para.UserCityList = cityDict;

                CODWindowManager.Instance.Open(UiViewEnum.MoveCityView, para, WindowLayer.Window, WindowAni.DefaultOpen);

                NoObjSingleton<WorldMapData>.Instance.SelectedCoord = VarDelegate.ModelView.Wpoint.Coord;
            }

            VarDelegate.Close(WindowAni.CloseAniNone, null);          
        }
    }

    class BuildingMenuDelegateMarch : BuildingMenuDelegate
    {
        public BuildingMenuDelegateMarch(BuildingMenu owner) : base(owner)
        {

        }

        /// <summary>
        /// Reads marchInfo from the owner on every call, so a cached delegate always acts on the
        /// current MenuParam's march.
        /// </summary>
        protected MarchInfo getMarchInfo()
        {
            return VarDelegate.ModelView.MenuParam.marchInfo;
        }

        //召回
        public void MarchRecall()
        {
            CommonViewUtil.MarchQueueRecall(getMarchInfo());
        }

        public void MarchSpeedup()
        {
            CommonViewUtil.MarchQueueSpeedUp(getMarchInfo());
        }

        /// <summary>
        /// Loads the formation scene in view mode with this march's formations, calling CloseAll
        /// first instead of closing the menu directly.
        /// </summary>
        public void MarchArmyDetail()
        {
            CODWindowManager.Instance.CloseAll();
            PlayerModel.PlayerData.BattleFormationType = FormationType.View;
            PlayerModel.PlayerData.ViewFormationMap = getMarchInfo().Formations;
            Singleton<SceneLoadManager>.Instance.LoadScene(SceneStateEnum.PvpFormationEnter);
        }

        /// <summary>
        /// Posts a GotoTile event with the march's origin tile and closes the menu; MarchEndPoint
        /// does the same with the destination tile.
        /// </summary>
        public void MarchStartPoint()
        {
            Utility.SafePostEvent(WorldMapView.GotoTile, getMarchInfo().FromTile());
            VarDelegate.Close(WindowAni.CloseAniNone, null);
        }

        public void MarchEndPoint()
        {
            Utility.SafePostEvent(WorldMapView.GotoTile, getMarchInfo().ToTile());
            VarDelegate.Close(WindowAni.CloseAniNone, null);
        }

        /// <summary>
        /// Posts ClickMarchArmy with the march and leaves the menu open.
        /// </summary>
        public void MarchLocation()        //队列定位
        {
            Utility.SafePostEvent(WorldMapView.ClickMarchArmy, getMarchInfo());
        }
    }

    class BuildingMenuDelegateMarchEnemyAttack : BuildingMenuDelegateMarch
    {
        public BuildingMenuDelegateMarchEnemyAttack(BuildingMenu owner) : base(owner)
        {

        }

        /// <summary>
        /// Enemy march buttons: commander details, jump to start, jump to end.
        /// </summary>
        public override void Setup()
        {
            VarDelegate.SetButtonImg(0, "icon_comander_details");
            VarDelegate.SetButtonText(0, 50505);

            VarDelegate.SetButtonImg(1, "icon_positioning_start");
            VarDelegate.SetButtonText(1, 50510);

            VarDelegate.SetButtonImg(2, "icon_positioning_end");
            VarDelegate.SetButtonText(2, 50511);
        }

        public override void OnBtn0Click()
        {
            CommonCommanderDetail();
        }

        public override void OnBtn1Click()
        {
            MarchStartPoint();
        }

        public override void OnBtn2Click()
        {
            MarchEndPoint();
        }
    }

    class BuildingMenuDelegateMarchLine : BuildingMenuDelegateMarch
    {
        public BuildingMenuDelegateMarchLine(BuildingMenu owner) : base(owner)
        {

        }

        /// <summary>
        /// March-line buttons: locate the march, jump to start, jump to end.
        /// </summary>
        public override void Setup()
        {
            VarDelegate.SetButtonImg(0, "icon_troop");
            VarDelegate.SetButtonText(0, 50509);

            VarDelegate.SetButtonImg(1, "icon_positioning_start");
            VarDelegate.SetButtonText(1, 50510);

            VarDelegate.SetButtonImg(2, "icon_positioning_end");
            VarDelegate.SetButtonText(2, 50511);
        }

        public override void OnBtn0Click()
        {
            MarchLocation();
        }

        public override void OnBtn1Click()
        {
            MarchStartPoint();
        }

        public override void OnBtn2Click()
        {
            MarchEndPoint();
        }
    }

    class BuildingMenuDelegateMarchMyselfAttack : BuildingMenuDelegateMarch
    {
        public BuildingMenuDelegateMarchMyselfAttack(BuildingMenu owner) : base(owner)
        {

        }

        /// <summary>
        /// Own advancing march buttons: army details, recall, speed up.
        /// </summary>
        public override void Setup()
        {
            VarDelegate.SetButtonImg(0, "icon_instruction");
            VarDelegate.SetButtonText(0, 50505);

            VarDelegate.SetButtonImg(1, "icon_retreat");
            VarDelegate.SetButtonText(1, 50512);

            VarDelegate.SetButtonImg(2, "innercircle_sprite_701");
            VarDelegate.SetButtonText(2, 50513);
        }

        public override void OnBtn0Click()
        {
            MarchArmyDetail();
        }

        public override void OnBtn1Click()
        {
            MarchRecall();
        }

        public override void OnBtn2Click()
        {
            MarchSpeedup();
        }
    }




}
