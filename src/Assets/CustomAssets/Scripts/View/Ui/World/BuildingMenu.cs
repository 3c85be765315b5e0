/*
 * Shows the radial action menu for a tapped world-map tile or march. Refresh positions the menu
 * and fills the coordinate and name bars, then calls resetUI, which sorts the target into a
 * MENU_TYPE and a button count. The menu type picks a BuildingMenuDelegate, which labels the
 * buttons in Setup and handles their clicks; the button count picks a circle prefab panel.
 * Delegates and panels are both cached per menu instance and reused on later refreshes. Clicks
 * arrive at OnBtnClick and go by index to the current delegate, and while enabled the window
 * closes itself if a different scene is loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.Res;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Model.Tip;
using Assets.CustomAssets.Scripts.Model.World;
using Assets.CustomAssets.Scripts.ModelView.Ui.World;
using Assets.CustomAssets.Scripts.View.UiManager;
using Assets.CustomAssets.Scripts.View.World;
using CustomAssets.Scripts.View.Ui.InnerCity;
using CustomAssets.Scripts.ModelView.Ui;
using Assets.CustomAssets.Scripts.View.Ui.World.Delegate;
using Com.Albetro.Cod.Protocol;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.World
{
    /// <summary>
    /// Window bound to BuildingMenuModelView. ModelView.Wpoint is the tapped world point, and
    /// ModelView.MenuParam holds the menu position and show delay and, when a march is inspected,
    /// its marchInfo.
    /// </summary>
    public class BuildingMenu : Window<BuildingMenuModelView>
    {
        [Header("用户条")]
        public Text TextUserName;
        public Image NameContainer;
        [Header("坐标条")]
        public Text Xcoord;
        public Text Ycoord;
        public Button BtnCoordinateBG;
        public Image ImgStar;
        [Header("资源条")]
        public Image ResContainer;
        public Slider SliderRes;
        public Text TxtResCur;

        /// <summary>
        /// Circle panel in current use. It is null when the current target has no buttons, and
        /// SetButtonImg and SetButtonText then do nothing.
        /// </summary>
        private InnerCityCircle _uiBtnPanel;
        [SerializeField] internal Transform MenuTran;        
        private bool _activeFlag = false;       //window active

        private BuildingMenuDelegate _delegate;          //具体的delegate
        /// <summary>
        /// Delegates keyed by (int)MENU_TYPE. Each type is built once per menu instance and then
        /// reused, so any state a delegate keeps carries over to later opens of the same type.
        /// </summary>
        private Dictionary<int, BuildingMenuDelegate> _dicDelegateObj;                //delegateObj自动创建缓存
        /// <summary>
        /// Instantiated circle panels keyed by button count and parented under MenuTran. Hidden
        /// panels stay cached and are reactivated when the same count is needed again.
        /// </summary>
        private Dictionary<int, GameObject> _dicUIBtnsPanel;                       //建筑的4按钮
        /// <summary>
        /// Name of the scene that was active when the window was enabled; OnSceneChange compares
        /// each loaded scene against it.
        /// </summary>
        private string _sceneName = string.Empty;                                  //切换场景所属场景
        /// <summary>
        /// Button count of the panel last chosen by resetUI. Starting at -1 makes the first resetUI
        /// always go through panel selection, even for a count of 0.
        /// </summary>
        private int _lastBtnNum = -1;
        

        /// <summary>
        /// Menu type chosen by the most recent resetUI.
        /// </summary>
        public MENU_TYPE CurMenuType { get; private set; }

        protected override void Awake()
        {
            base.Awake();
        }

        /// <summary>
        /// Unhooks OnBtnClick from the buttons of every cached panel and destroys panels that have
        /// no parent. Panels still parented are not destroyed here.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The dictionary stays null until resetUI has run at least once.
            if (_dicUIBtnsPanel == null)
            {
                return;
            }
            foreach (var uiPanel in _dicUIBtnsPanel.Values)
            {
                var panel = uiPanel.GetComponent<InnerCityCircle>();
                for (int i = 0, j = panel.Btns.Length; i < j; i++)
                {
                    if (panel.Btns[i])
                    {
                        panel.Btns[i].CircleBtnClick -= OnBtnClick;
                    }
                }
                if (uiPanel.transform.parent == null)
                {
                    Destroy(uiPanel);
                }
            }
            _dicUIBtnsPanel.Clear();
        }

        /// <summary>
        /// Sorts the current target into a MENU_TYPE and a button count, fetches or creates that
        /// type's delegate into _delegate, and switches the visible panel when the count changes.
        /// Refresh calls it before _delegate.Setup because Setup writes into the panel chosen here.
        /// </summary>
        private void resetUI()
        {
            TextUserName.gameObject.SetActive(false);
            ResContainer.gameObject.SetActive(false);

            if (_dicDelegateObj == null)
            {
                _dicDelegateObj = new Dictionary<int, BuildingMenuDelegate>();
            }
            
            
            if (_dicUIBtnsPanel == null)
            {
                _dicUIBtnsPanel = new Dictionary<int, GameObject>();
            }

            _delegate = null;
            // If no branch below matches, the type stays NONE with zero buttons, so no panel is
            // shown and the fallback delegate is used.
            var menuType = MENU_TYPE.NONE;
            int btnNum = 0;

            // menu正常動作用の条件分岐
            if (this.ModelView.MenuParam.marchInfo != null && this.ModelView.MenuParam.marchInfo.MarchState != MarchState.Collect && this.ModelView.MenuParam.marchInfo.MarchState != MarchState.Station)
            {
                // Only marches that are not collecting or stationed take this branch. A collecting
                // or stationed march falls through to the world-point branch and gets the menu for
                // ModelView.Wpoint.
                if (ModelView.MenuParam.isMarchLine)
                {
                    menuType = MENU_TYPE.MARCH_LINE;
                    btnNum = 3;
                }
                else
                {
                    var marchInfo = this.ModelView.MenuParam.marchInfo;
                    if (marchInfo == null)
                    {
                        EDebug.LogError("MarchInfo is NULL ");
                        return;
                    }

                    // Example: the player's own march in GoBack state gets
                    // MARCH_MYSELF_ATTACK_RETURN with 2 buttons. The same march still advancing
                    // gets MARCH_MYSELF_ATTACK with 3, and a march whose ActiveId belongs to
                    // anyone else gets MARCH_ENEMY_ATTACK with 3.
                    bool isReturn = (marchInfo.MarchState == MarchState.GoBack);
                    bool isMyself = (marchInfo.ActiveId == PlayerModel.PlayerData.Id);

                    if (isMyself)
                    {
                        menuType = isReturn ? MENU_TYPE.MARCH_MYSELF_ATTACK_RETURN: MENU_TYPE.MARCH_MYSELF_ATTACK;
                        btnNum = isReturn ? 2: 3;
                    }
                    else
                    {
                        menuType = MENU_TYPE.MARCH_ENEMY_ATTACK;
                        btnNum = 3;
                    }
                }
            }
            else
            {
                var type = this.ModelView.Wpoint.Type;
                switch (type)
                {
                    // Plain land gets one button, an obstacle gets none, and a tile that is
                    // neither keeps NONE.
                    case WorldPointType.PointtypeNone:
                        if (Singleton<WorldMapOrgData>.Instance.IsPlain((int)this.ModelView.Wpoint.Coord.X, (int)this.ModelView.Wpoint.Coord.Z))
                        {
                            btnNum = 1;
                            menuType = MENU_TYPE.LAND_COMMON;
                        }
                        else if (Singleton<WorldMapOrgData>.Instance.IsObstacle((int)this.ModelView.Wpoint.Coord.X, (int)this.ModelView.Wpoint.Coord.Z))
                        {
                            btnNum = 0;
                            menuType = MENU_TYPE.LAND_OBSTRUCT;
                        }
                        break;
                    // The player's own city and another player's city both get three buttons; only
                    // the delegate differs.
                    case WorldPointType.PointtypeUser:
                        if (this.ModelView.Wpoint.HostUUID == PlayerModel.PlayerData.Id)
                        {
                            btnNum = 3;
                            menuType = MENU_TYPE.MYSELF;
                        }
                        else
                        {
                            btnNum = 3;
                            menuType = MENU_TYPE.ENEMY;
                        }
                        break;
                    case WorldPointType.PointtypeResourceOil:
                    case WorldPointType.PointtypeResourceSteel:
                    case WorldPointType.PointtypeResourceCan:
                    case WorldPointType.PointtypeResourceTombarthite:
                        // A HostUUID of 0 gives the two-button RESOURCE_NONE menu, while the
                        // player's own id or any other id gives four buttons.
                        if (this.ModelView.Wpoint.HostUUID == 0L)
                        {
                            btnNum = 2;
                            menuType = MENU_TYPE.RESOURCE_NONE;
                        }
                        else if (this.ModelView.Wpoint.HostUUID == PlayerModel.PlayerData.Id)
                        {
                            btnNum = 4;
                            menuType = MENU_TYPE.RESOURCE_MYSELF;
                        }
                        else
                        {
                            btnNum= 4;
                            menuType = MENU_TYPE.RESOURCE_ENEMY;
                        }
                        break;
                    case WorldPointType.PointtypeMonster:
                        btnNum = 2;
                        menuType = MENU_TYPE.MONSTER;
                        break;
                    default:

                        Debug.Log("worldPointType 未判断value="+ type);
                        break;
                }
            }

            // The enum's integer value also serves as the delegate cache key.
            var iNumber = (int)menuType;
            CurMenuType = menuType;

            if (_dicDelegateObj.ContainsKey(iNumber))
            {
                _delegate = _dicDelegateObj[iNumber];
            }
            else
            {
                // Types with no case here, including NONE, fall back to the monster delegate,
                // which is still cached under their own key.
                switch (menuType)
                {
                    case MENU_TYPE.LAND_COMMON:
                        _delegate = new BuildingMenuDelegateLandCommon(this);
                        break;
                    case MENU_TYPE.LAND_OBSTRUCT:
                        _delegate = new BuildingMenuDelegate(this);
                        break;
                    case MENU_TYPE.MONSTER:
                        _delegate = new BuildingMenuDelegateMonster(this);
                        break;
                    case MENU_TYPE.RESOURCE_NONE:
                        _delegate = new BuildingMenuDelegateResource(this);
                        break;
                    case MENU_TYPE.RESOURCE_MYSELF:
                        _delegate = new BuildingMenuDelegateResourceMyself(this);
                        break;
                    case MENU_TYPE.RESOURCE_ENEMY:
                        _delegate = new BuildingMenuDelegateResourceEnemy(this);
                        break;
                    case MENU_TYPE.MYSELF:
                        _delegate = new BuildingMenuDelegateMyself(this);
                        break;
                    case MENU_TYPE.ENEMY:
                        _delegate = new BuildingMenuDelegateEnemy(this);
                        break;
                    case MENU_TYPE.MARCH_MYSELF_SPY:
                        _delegate = new BuildingMenuDelegateMarchMyselfSpy(this);
                        break;
                    case MENU_TYPE.MARCH_MYSELF_SPY_RETURN:
                        _delegate = new BuildingMenuDelegateMarchMyselfSpyReturn(this);
                        break;
                    case MENU_TYPE.MARCH_MYSELF_ATTACK:
                        _delegate = new BuildingMenuDelegateMarchMyselfAttack(this);
                        break;
                    case MENU_TYPE.MARCH_MYSELF_ATTACK_RETURN:
                        _delegate = new BuildingMenuDelegateMarchMyselfAttackReturn(this);
                        break;
                    case MENU_TYPE.MARCH_ENEMY_ATTACK:
                        _delegate = new BuildingMenuDelegateMarchEnemyAttack(this);
                        break;
                    case MENU_TYPE.MARCH_LINE:
                        _delegate = new BuildingMenuDelegateMarchLine(this);
                        break;
                    default:
                        _delegate = new BuildingMenuDelegateMonster(this);
                        Debug.Log("未实现的delegate的type=" + menuType);
                        break;
                }
                if (_delegate != null)
                {
                    _dicDelegateObj.Add(iNumber, _delegate);
                    EDebug.Log("building menu _delegate=" + _delegate);
                }
            }

            //show menu button
            if (btnNum != _lastBtnNum)
            {
                // The panel is swapped only when the button count changes. Targets with the same
                // count share one panel, and the new delegate's Setup relabels it.
                if (_uiBtnPanel)
                {
                    _uiBtnPanel.gameObject.SetActive(false);
                    _uiBtnPanel = null;
                }
                _lastBtnNum = btnNum;
                // With a count of 0 no panel stays active, so _uiBtnPanel stays null and the
                // delegate's button setters are ignored.
                if (_lastBtnNum < 1)
                {
                    return;
                }
                GameObject objPanel = null;
                if (_dicUIBtnsPanel.ContainsKey(_lastBtnNum))
                {
                    objPanel = _dicUIBtnsPanel[_lastBtnNum];
                    objPanel.gameObject.SetActive(true);
                    _uiBtnPanel = objPanel.GetComponent<InnerCityCircle>();
                }
                else
                {
                    // Panels come from prefabs named by button count; for example, a four-button
                    // resource menu loads "InnerCircle_4".
                    var nameBase = "InnerCircle_" + btnNum;
                    var fullName = FileUtil.GetFileFullPath(nameBase);

                    var obj = Foundation.Res.Assets.Load<GameObject>(fullName);
                    if (obj == null)
                    {
                        Debug.LogError("prefab not found! fullName:" + fullName);
                        return;
                    }
                    objPanel = Instantiate(obj);

                    _dicUIBtnsPanel.Add(_lastBtnNum, objPanel);
                    // Parented under MenuTran, then reset to unit scale and zero local position so
                    // the panel is centred on the menu anchor.
                    objPanel.transform.SetParent(MenuTran);
                    objPanel.transform.localScale = Vector3.one;
                    objPanel.transform.localPosition = Vector3.zero;
                    _uiBtnPanel = objPanel.GetComponent<InnerCityCircle>();
                    
                    // Each button's CircleBtnClick is set to OnBtnClick, whose int argument
                    // chooses the delegate handler. Plain assignment replaces any earlier handler,
                    // and the gold display is switched off.
                    for (int i = 0; i < _uiBtnPanel.Btns.Length; i++)
                    {
                        var btn = _uiBtnPanel.Btns[i];
                        if (!btn)
                        {
                            continue;
                        }

                        btn.CircleBtnClick = OnBtnClick;
                        btn.ShowGold(false);
                    }
                }
            }
        }


        /// <summary>
        /// Sets one button's sprite by common sprite name and resizes the image to the sprite's
        /// native size. Calls are ignored when no panel is active or the index is past the last
        /// button, e.g. index 2 on a two-button panel.
        /// </summary>
        public void SetButtonImg(int btnIdx, string imgName)
        {
            if (_uiBtnPanel == null)
            {
                return;
            }
            if (_uiBtnPanel.Btns.Length > btnIdx)
            {
                var btn = _uiBtnPanel.Btns[btnIdx];
                btn.GetImg().sprite = CODUtil.GetCommonSpriteByName(imgName);
                btn.GetImg().SetNativeSize();
            }
        }


        /// <summary>
        /// Sets a button's text from btnId and renames the button to "Circle_" + btnId, with the
        /// same no-panel and index guards as SetButtonImg.
        /// </summary>
        public void SetButtonText(int btnIdx, int btnId)
        {
            if (_uiBtnPanel == null)
            {
                return;
            }
            if (_uiBtnPanel.Btns.Length > btnIdx)
            {
                var btn = _uiBtnPanel.Btns[btnIdx];
                btn.SetText(btnId);
                btn.SetName("Circle_" + btnId);
            }
        }

        protected virtual void Start()
        {
            BtnCoordinateBG.onClick.AddListener(BtnCoordinateBGClick);
            


        }
        /// <summary>
        /// Runs on each data change. It places MenuTran at MenuParam.menuPos and then takes either
        /// the march path or the tile path; both paths configure the buttons at once.
        /// </summary>
        protected override void Refresh(object dataChangedInfos = null)
        {
            MenuTran.GetComponent<RectTransform>().anchoredPosition = this.ModelView.MenuParam.menuPos;
            // Any non-null marchInfo takes this path and shows the menu at once. This includes
            // collecting or stationed marches, for which resetUI still picks a tile menu.
            if (this.ModelView.MenuParam != null && this.ModelView.MenuParam.marchInfo != null)
            {
                //移动城市的菜单选项
                NameContainer.gameObject.SetActive(false);
                ResContainer.gameObject.SetActive(false);
                BtnCoordinateBG.gameObject.SetActive(false);   //收藏功能

                // resetUI must run first so that Setup labels the panel for the new button count.
                resetUI();
                if (_delegate != null)
                {
                    _delegate.Setup();
                }
                MenuTran.gameObject.SetActive(true);
                return;
            }

            //相当于底部BG
            BtnCoordinateBG.gameObject.SetActive(true);  //收藏功能

            //坐标
            var temp = this.ModelView.Wpoint;
            // Shows the tile's X and Z coordinates, with the axis labels tinted grey through
            // rich-text colour tags.
            Xcoord.text = "<color=#bebebe>X:</color>" + temp.Coord.X;
            Ycoord.text = "<color=#bebebe>Y:</color>" + temp.Coord.Z;
            NameContainer.gameObject.SetActive(false);

            // When PlayerInfo is null the previous name text stays, but resetUI hides the name
            // label in either case.
            if (temp.PlayerInfo!=null)
            {
                TextUserName.text = temp.PlayerInfo.NickName;
            }

            if (this.ModelView.MenuParam != null)
            {
                // On first display the menu root, hidden by OnEnable, appears only after delayTime
                // seconds; each Refresh starts a new coroutine.
                StartCoroutine(DelayShow(this.ModelView.MenuParam.delayTime));
            }
            else
            {
                MenuTran.gameObject.SetActive(true);
            }

            resetUI();
            if (_delegate != null)
            {
                _delegate.Setup();
            }
        }

        
        private void DumpyCallback()
        {
            MessageBoxManager.ShowFloatTip("Function not available..");
        }

        private static IEnumerator DelaySetActiveSceneCoroutine(string sceneName)
        {
            yield return null;
            SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneName));
        }

        /// <summary>
        /// Records the active scene and subscribes to scene loads so the menu can close if another
        /// scene loads. The menu root stays hidden until Refresh shows it.
        /// </summary>
        public void OnEnable()
        {
            _activeFlag = true;
            _sceneName = SceneManager.GetActiveScene().name;
            SetOnSceneChange(_activeFlag);
            MenuTran.gameObject.SetActive(false);//菜单关闭
        }

        /// <summary>
        /// Unsubscribes from scene loads, lets the current delegate react to the disable, and sets
        /// the active panel's "Group" child to zero scale.
        /// </summary>
        public void OnDisable()
        {
            _activeFlag = false;
            _sceneName = string.Empty;
            SetOnSceneChange(_activeFlag);
            
            if (_delegate != null)
            {
                _delegate.OnDisable();
            }

            if (_uiBtnPanel != null)
            {
                var group = _uiBtnPanel.transform.Find("Group");
                if (group != null)
                {
                    group.transform.localScale = Vector3.zero;
                }
            }
        }

        /// <summary>
        /// Sends a circle-button press to the current delegate by index 0 to 3; any other index is
        /// only logged.
        /// </summary>
        private void OnBtnClick(int idx)
        {
            if (_delegate == null)
            {
                return;
            }
            switch (idx)
            {
                case 0:
                _delegate.OnBtn0Click();
                break;
                case 1:
                _delegate.OnBtn1Click();
                break;
                case 2:
                _delegate.OnBtn2Click();
                break;
                case 3:
                _delegate.OnBtn3Click();
                break;
                default:
                Debug.Log("为扩展的按钮回调idx:" + idx);
                break;
            }
        }

        private void SetOnSceneChange(bool activeFlag)
        {
            if (activeFlag)
            {
                SceneManager.sceneLoaded += OnSceneChange;
            }
            else
            {
                SceneManager.sceneLoaded -= OnSceneChange;
            }
        }

        /// <summary>
        /// Runs for every scene load, including additive ones. Any loaded scene whose name differs
        /// from the one recorded in OnEnable closes the menu without animation.
        /// </summary>
        private void OnSceneChange(Scene scene, LoadSceneMode mode)
        {
            if (scene.name != _sceneName)
            {
                Close(WindowAni.CloseAniNone, null);
            }
        }

        /// <summary>
        /// Shows the menu root after delay seconds of scaled game time.
        /// </summary>
        private IEnumerator DelayShow(float delay)
        {
            yield return new WaitForSeconds(delay);
            MenuTran.gameObject.SetActive(true);
        }

        /// <summary>
        /// Opens the collection-mark popup for the current tile, copying its X/Z coordinate and
        /// type. The name is the player's nickname when Tiletype is 1 and "Blank" otherwise, and
        /// Level is set from ResData.CfgId only when ResData is present.
        /// </summary>
        private void BtnCoordinateBGClick()
        {
            Debug.Log("点开收藏功能");

            var tempData = this.ModelView.Wpoint;

            var collectionMarkInfo = new CollectionMarkInfo();
            collectionMarkInfo.Coord = new TileCoordinate();
            collectionMarkInfo.Coord.X = tempData.Coord.X;
            collectionMarkInfo.Coord.Z = tempData.Coord.Z;
            collectionMarkInfo.Tiletype = (int)tempData.Type;
            if(collectionMarkInfo.Tiletype == 1)
            {
                collectionMarkInfo.Name = tempData.PlayerInfo.NickName;
            }
            else
            {
                collectionMarkInfo.Name = "Blank";
            }
            
            if(tempData.ResData != null)
            {
                collectionMarkInfo.Level = tempData.ResData.CfgId;
            }
            CODWindowManager.Instance.Open(UiViewEnum.CollectionMarkView, collectionMarkInfo, WindowLayer.Popup, WindowAni.DefaultOpen);
        }
    }
}
